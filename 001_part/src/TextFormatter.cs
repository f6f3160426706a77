using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

/// <summary>
/// this class responsible for image link replacement
/// </summary>
sealed class TextFormatter
{
    /// <summary>
    /// Cache filled by the first LoadTerms call and returned by every later call. Rows added to
    /// ImageLink afterwards are not seen while the process runs.
    /// </summary>
    private static List<TermEntry> lstSearchForReplace;

    /// <summary>
    /// define regex
    /// </summary>
    static readonly Regex regHrefValue = new Regex(@"(http:\/\/([^\""']+))|((https:\/\/([^\""']+)))", RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnoreCase);
    /// <summary>
    /// Captures the src value between the first pair of quotes after src=. The lazy quantifiers
    /// keep each img tag a separate match.
    /// </summary>
    static readonly Regex regImgLink = new Regex(@"<img.+?src=[\""'](.+?)[\""'].*?>", RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnoreCase);
    /// <summary>
    /// Matches a '#', one digit and a trailing space, when whitespace, '&gt;' or a quote comes
    /// before it.
    /// </summary>
    static readonly Regex regHashTag = new Regex("(?<=[\\s>\" \'])(#)([\\d])(?![0-9a-fA-F]{6}) ", RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnoreCase);

    /// <summary>
    /// try find any valid link 
    /// </summary>
    /// <param name="html">source html</param>
    /// <param name="pageId">page id</param>
    /// <returns>result</returns>
    public static string ReplaceTerms(string html, int pageId)
    {
        try
        {
            //find by pageId 
            TermEntry oTermEntry = LoadTerms().Find(delegate(TermEntry obj) { return obj.Id == pageId; });


            // Find returns a default TermEntry when no Id matches, so Term is null and the html
            // comes back unchanged. Id is filled from the PageId column in LoadTerms.
            if (string.IsNullOrEmpty(oTermEntry.Term))
            { return html; } //nothing find


            // TermEntry is a struct, so this lowercases a local copy and the cached list keeps its
            // stored value. Each key is lowercased only for the comparison below.
            oTermEntry.Term = oTermEntry.Term.ToLower().Trim();

            //find all image link
            List<TermMatch> imgList = ParseEntries(html);
            if (imgList.Count == 0)
            {
                return html;
            }

            //foreach im link
            foreach (TermMatch item in imgList)
            {
                string imgLink = item.Key;

                //the link exists ?
                if (imgLink.ToLower().Contains(oTermEntry.Term))
                {
                    //look up the replacement
                    string query = @"SELECT [Base64] FROM [ImageLink] WHERE [ImageLink] = '" + imgLink.Replace("'", "''") + "'";
                    // An empty result means no stored value for this link, and the page is left as
                    // it is.
                    string retUrl = SqliteStore.QueryScalar(query);

                    if (retUrl != string.Empty)
                    {
                        // Replaces every occurrence of the link and appends a double quote after
                        // the stored value.
                        html = html.Replace(imgLink, retUrl + @"""");
                    }

                  }
                   
            }
             


        }
        catch (Exception ex)
        {
            // Any failure is only logged with the page id. The html is returned as modified up to
            // that point.
            Logger.WriteLog(ex + " page id=" + pageId, Logger.LogLevel.ErorrCore);
        }

        //
        return html;
    }


    /// <summary>
    /// find link 
    /// </summary>
    /// <param name="html">html code</param>
    /// <returns>result</returns>
    public static List<TermMatch> ParseEntries(string html)
    {
        // One entry per img tag whose src yields a non-empty Key. Other img tags are dropped.
        List<TermMatch> lst = new List<TermMatch>();
        MatchCollection mc = regImgLink.Matches(html);
        foreach (Match m in mc)
        {
            if (m.Groups != null)
            {
                string src = m.Groups[1].Value;
                TermMatch oTermMatch = new TermMatch();

                //must has http://
                Match match = regHrefValue.Match(src);
                oTermMatch.Key = match.Success ? match.Groups != null ? match.Value : string.Empty : string.Empty;

                //remove wxh
                string newValue = TextFormatter.regHashTag.Replace(src, string.Empty);
                // Label is the full src with regHashTag matches removed.
                oTermMatch.Label = newValue;

                //if link exits
                if (oTermMatch.Key != string.Empty)
                {
                    lst.Add(oTermMatch);
                }
            }
        }
        return lst;
    }
    
    /// <summary>
    /// find src link in image link
    /// </summary>
    /// <returns>result</returns>
    public static List<TermEntry> LoadTerms()
    {
        // The cached list is returned even when it holds nothing.
        if (lstSearchForReplace != null)
        { return lstSearchForReplace; }

        List<TermEntry> list = new List<TermEntry>();

        SQLiteDataReader dr = null;
        SQLiteCommand cmd = null;

        try
        {
            using (SQLiteConnection conn = new SQLiteConnection())
            {
                conn.ConnectionString = AppPaths.GetConnectionString();
                conn.Open();
                string selectSQL = @"SELECT [ImageLinkId]
                                    ,[ImageLink]
                                    ,[PageId]
                                    ,[Offset]
                                    ,[TakeItem]
                                FROM [ImageLink] ";
                cmd = new SQLiteCommand(selectSQL, conn);
                dr = cmd.ExecuteReader();
                if (dr != null)
                {
                    while (dr.Read())
                    {
                        TermEntry obj = new TermEntry();

                        // A null column leaves the default: Id 0 or Term null. Null Terms are
                        // skipped by ReplaceTerms.
                        if (dr.GetValue(2) != DBNull.Value)
                        { obj.Id = dr.GetInt32(2); }
                        if (dr.GetValue(1) != DBNull.Value)
                        { obj.Term = dr.GetString(1); }

                        list.Add(obj);
                    }
                }
             }
        }
        catch (Exception ex)
         {
            Logger.WriteLog(ex.ToString(), Logger.LogLevel.ErorrCore);
        }
        finally
        {
            if (dr != null) dr.Dispose();
            if (cmd != null) cmd.Dispose();
        }

        // Stored even after a failed query, so an empty or partial list stays cached and is never
        // reloaded.
        lstSearchForReplace = list;
        return list;
    }

    #region TermMatch
    public struct TermMatch
    {
        public string Key;
        public string Label;
        public override string ToString()
        {
            return Key + "-" + Label;
        }
    }
    #endregion TermMatch

    #region TermEntry
    /// <summary>
    /// Id comes from PageId and Term from ImageLink.
    /// </summary>
    public struct TermEntry
    {
        public int Id;
        public string Term;
    }
    #endregion TermEntry

}

/// <summary>
/// log
/// </summary>
sealed class UiLogger
{
    /// <summary>
    /// write with image 4
    /// </summary>
    /// <param name="content">content</param>
    public static void LogLevel4(String content)
    {
        WriteToLog(content, 4);
    }
    /// <summary>
    /// write with image 7
    /// </summary>
    /// <param name="content">content</param>
    public static void LogLevel7(String content)
    {
        WriteToLog(content, 7);
    }
    /// <summary>
    /// write with image 5
    /// </summary>
    /// <param name="content">content</param>
    public static void LogLevel5(String content)
    {
        WriteToLog(content, 5);
    }
    /// <summary>
    /// write with image 1
    /// </summary>
    /// <param name="content">content</param>
    public static void LogLevel1(String content)
    {
        WriteToLog(content, 1);
    }
    /// <summary>
    /// write with image 0
    /// </summary>
    /// <param name="content">content</param>
    public static void LogLevel0(String content)
    {
        WriteToLog(content, 0);
    }
    /// <summary>
    /// write with image 3
    /// </summary>
    /// <param name="content">content</param>
    public static void LogLevel3(String content)
    {
        WriteToLog(content, 3);
    }
    /// <summary>
    /// write with image 9
    /// </summary>
    /// <param name="content">content</param>
    public static void LogLevel9(String content)
    {
        WriteToLog(content, 9);
    }
    /// <summary>
    /// write with image 8
    /// </summary>
    /// <param name="content">content</param>
    public static void LogLevel8(String content)
    {
        WriteToLog(content, 8);
    }
    /// <summary>
    /// write with image 2
    /// </summary>
    /// <param name="content">content</param>
    public static void LogLevel2(String content)
    {
        WriteToLog(content, 2);
    }
    /// <summary>
    /// write with image 6
    /// </summary>
    /// <param name="content">content</param>
    public static void LogLevel6(String content)
    {
        WriteToLog(content, 6);
    }

    /// <summary>
    /// write log
    /// </summary>
    /// <param name="content">item</param>
    /// <param name="logtype">logtype</param>
    private static void WriteToLog(string content , int logtype)
    {
        String item = "";
        String[] line = new string[5];

        // The entry reads as Persian date, "-", 24-hour time, "-", text, with no spaces, e.g.
        // "<date>-14:05-Saved".
        line[0] = PersianDates.GetPersianToday();
        line[1] = "-";
        line[2] = DateTime.Now.ToString("HH:mm");
        line[3] = "-";
        line[4] = content;

        //
        item = String.Concat(line);
        // logtype is the image index, which picks the row's icon from the list view's image list.
        ListViewItem listItem = new ListViewItem(item, logtype);

        // Without a form instance the entry is built and then dropped.
        if (ApplicationHost.Instance == null) { return; }
        ApplicationHost.Instance.GetLogList().ListViewAddItm(listItem);
        ApplicationHost.Instance.GetLogList().ListViewUpdate();

    }

}


/// <summary>
///   A strongly-typed resource class, for looking up localized strings, etc.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
sealed class ResourceStrings2 {

    static global::System.Resources.ResourceManager resourceMan;
    
    static global::System.Globalization.CultureInfo resourceCulture;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal ResourceStrings2() {
    }
    
    /// <summary>
    ///   Returns the cached ResourceManager instance used by this class.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager GetResourceManager() {
        // The ResourceManager is created on first use and reused for every later lookup.
        if (object.ReferenceEquals(resourceMan, null)) {
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BloggerToCHM.Properties.Resources", typeof(ResourceStrings2).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }
    
    /// <summary>
    ///   Returns the culture used for all resource lookups using this strongly typed resource class.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo GetCulture() {
        // Stays null until SetCulture is called, and a null culture makes lookups use the thread's
        // CurrentUICulture.
        return resourceCulture;
    }

    /// <summary>
    ///   Overrides the current thread's CurrentUICulture property for all
    ///   resource lookups using this strongly typed resource class.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static void SetCulture(global::System.Globalization.CultureInfo value) {
        resourceCulture = value;
    }
}
