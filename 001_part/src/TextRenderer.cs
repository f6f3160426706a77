using System.Text.RegularExpressions;

/// <summary>
/// points a post's links to the blog's own posts at their pages in the output
/// </summary>
sealed class TextRenderer
{
    /// <summary>
    /// Each href to a post page (.html) under the blog's address becomes the name that page is
    /// saved under (DateUtil.Format). A blog without an address leaves the body as it is.
    /// </summary>
    public static string Render(string body, string key)
    {
        string address = WorkQueue.GetAddress(key).TrimEnd('/');
        if (address == string.Empty) { return body; }

        Regex regPostLink = new Regex(@"href=([""'])(" + Regex.Escape(address) + @"/[^""'#?]+\.html)\1", RegexOptions.IgnoreCase);
        return regPostLink.Replace(body, delegate(Match m)
        {
            return "href=\"" + FileUtil.ToFileName(DateUtil.Format(m.Groups[2].Value)) + ".htm\"";
        });
    }
}
