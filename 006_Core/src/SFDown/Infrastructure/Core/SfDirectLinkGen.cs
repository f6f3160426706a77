/*
 * Turns a SourceForge download URL into one candidate direct link per mirror host, then probes
 * those links in order and returns the first that reports a file size. GetFirstWorkingDirectLink
 * builds on GetDirectLinks and treats a size of -1 from Downloader.GetUrlFileSize as a failed
 * mirror.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Downloader = SFDown.Common.Net.Downloader;
namespace SFDown.Infrastructure.Core
{
    public class SfDirectLinkGen
    {
        /// <summary>
        /// Get SourceForge Direct Links
        /// </summary>
        public static IList<string> GetDirectLinks(string originalUrl)
        {
            var directLinks = new List<string>();

            // The URL is decoded first so the literal text replacements below match; it is
            // re-encoded with UrlPathEncode once the host is swapped.
            var url = HttpUtility.UrlDecode(originalUrl);
            url = url.Replace("sourceforge.net/projects/", "sourceforge.net/project/");
            // The replace count of 1 drops only the first "/files/" segment, e.g.
            // ".../project/foo/files/bar/x.zip/download" becomes
            // ".../project/foo/bar/x.zip/download".
            url = new System.Text.RegularExpressions.Regex("/files/").Replace(url, "/", 1);

            // One link per entry of SfMirrors.Mirrors, in that order; no mirrors gives an empty
            // list.
            foreach (var mirror in SfMirrors.Mirrors)
            {
                // Replace Host with mirror
                var link = HttpUtility.UrlPathEncode(url.Replace(new Uri(url).Host, mirror));

                // A trailing "/download" is stripped so the link names the file itself.
                if (link.EndsWith("/download"))
                    link = link.Substring(0, link.Length - "/download".Length);

                directLinks.Add(link);
            }

            return directLinks;
        }


        /// <summary>
        /// Get First Working Direct Link From SourceForge.
        /// </summary>
        /// <param name="originalUrl">SourceForge Original Download Url</param>
        /// <returns>Return Tuple,Item1 is Direct Link,Item2 is File Size.</returns>
        public static Tuple<string, long> GetFirstWorkingDirectLink(string originalUrl)
        {
            var directLinks = GetDirectLinks(originalUrl);
            if (directLinks.Any() == false)
                throw new NotSupportedException("امكان دريافت لينك\u200Cهاي مستقيم وجود ندارد");

            foreach (var mirrorUrl in directLinks)
            {
                // Mirrors are probed one after another over the network; -1 marks a mirror that
                // gave no size.
                var fileSize = Downloader.GetUrlFileSize(mirrorUrl);

                if (fileSize != -1)
                {
                    return new Tuple<string, long>(mirrorUrl, fileSize);
                }
            }

            // Null, not an exception, when every mirror fails, so callers must check for it.
            return null;
        }
    }


}
