using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// text, name and folder helpers
/// </summary>
sealed class FileUtil
{
    static readonly Regex regTag = new Regex(@"<[^>]*>", RegexOptions.Compiled | RegexOptions.Singleline);

    /// <summary>
    /// Lower-case hex MD5 of the UTF-8 text. It tells stored posts apart and names the label pages,
    /// so a Persian label still gives an ASCII file name.
    /// </summary>
    public static string ComputeHash(string text)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// true when the text, tags left out, has more right-to-left letters than other letters
    /// </summary>
    public static bool IsRightToLeft(string html)
    {
        int rtl = 0, ltr = 0;
        foreach (char ch in StripTags(html))
        {
            if (ch >= '\u0590' && ch <= '\u08FF') { rtl++; }
            else if (char.IsLetter(ch)) { ltr++; }
        }
        return rtl > ltr;
    }

    /// <summary>
    /// Makes the summary plain text and returns its first 200 characters as the excerpt.
    /// </summary>
    public static string TakeExcerpt(ref string summary)
    {
        summary = StripTags(summary);
        return summary.Length > 200 ? summary.Substring(0, 200) + "..." : summary;
    }

    /// <summary>
    /// a page's text right before it is written
    /// </summary>
    public static string PrepareHtml(string html)
    {
        return ReplaceWrongPersianArabChar(html);
    }

    /// <summary>
    /// deletes the folder with all it holds; a missing folder is no error
    /// </summary>
    public static void DeleteDirectory(string folder)
    {
        try
        {
            if (Directory.Exists(folder)) { Directory.Delete(folder, true); }
        }
        catch (Exception ex)
        {
            Logger.WriteLog(ex.ToString(), Logger.LogLevel.ErorrCore);
        }
    }

    /// <summary>
    /// writes the style sheet and the script the pages link to
    /// </summary>
    public static void CreateCssJs(string folder)
    {
        File.WriteAllText(Path.Combine(folder, "style.css"), "body { font-family: Tahoma, sans-serif; font-size: 10pt; }\r\n.rtl { direction: rtl; text-align: right; }\r\n", Encoding.UTF8);
        File.WriteAllText(Path.Combine(folder, "script.js"), "// scripts of the pages\r\n", Encoding.UTF8);
    }

    /// <summary>
    /// Arabic yeh and kaf (and their final forms) as the Persian letters
    /// </summary>
    public static string ReplaceWrongPersianArabChar(string text)
    {
        return text.Replace('\u064A', '\u06CC').Replace('\u0649', '\u06CC').Replace('\u0643', '\u06A9');
    }

    /// <summary>
    /// the working folder of the process
    /// </summary>
    public static string GetWorkingFolder()
    {
        return Environment.CurrentDirectory;
    }

    /// <summary>
    /// each line trimmed, blank lines dropped
    /// </summary>
    public static string TrimWhitespace(string text)
    {
        StringBuilder sb = new StringBuilder();
        foreach (string line in text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None))
        {
            string trimmed = line.Trim();
            if (trimmed.Length > 0) { sb.Append(trimmed).Append("\r\n"); }
        }
        return sb.ToString();
    }

    /// <summary>
    /// characters a file name cannot hold become '_'
    /// </summary>
    public static string ToFileName(string name)
    {
        foreach (char ch in Path.GetInvalidFileNameChars())
        {
            name = name.Replace(ch, '_');
        }
        return name.Replace('\\', '_').Replace('/', '_').Replace(':', '_');
    }

    /// <summary>
    /// now, for a page header
    /// </summary>
    public static string GetTimestamp()
    {
        return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    }

    /// <summary>
    /// Returns the folder part of the path and leaves the last name in path: "a\b\c.chm" gives
    /// "a\b" and path becomes "c.chm". A path without a folder gives "".
    /// </summary>
    public static string SplitSubDirectory(ref string path)
    {
        int index = path.LastIndexOfAny(new[] { '\\', '/' });
        if (index < 0) { return string.Empty; }
        string folder = path.Substring(0, index);
        path = path.Substring(index + 1);
        return folder;
    }

    /// <summary>
    /// true for an address that starts with http:// or https://
    /// </summary>
    public static bool IsQualified(string url)
    {
        string lower = url.ToLower();
        return lower.StartsWith("http://") || lower.StartsWith("https://");
    }

    /// <summary>
    /// makes the folder and puts the style sheet and script in it
    /// </summary>
    public static void PrepareFolder(string folder)
    {
        Directory.CreateDirectory(folder);
        CreateCssJs(folder);
    }

    /// <summary>
    /// the text of the html: tags removed, entities decoded, trimmed
    /// </summary>
    public static string StripTags(string html)
    {
        return WebUtility.HtmlDecode(regTag.Replace(html, string.Empty)).Trim();
    }
}
