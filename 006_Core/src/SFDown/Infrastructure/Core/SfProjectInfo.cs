/*
 * Normalizes a SourceForge URL to the canonical project page URL, then builds the project's file
 * RSS feed URL by fetching the project's files page and scraping its group_id. GetProjectRssUrl
 * expects the URL that GetCorrectProjectUrl returns and calls GetProjectId on the fetched HTML.
 */
using System;
using System.Text.RegularExpressions;
using Downloader = SFDown.Common.Net.Downloader;

namespace SFDown.Infrastructure.Core
{
    public class SfProjectInfo
    {
        /// <summary>
        /// Lazily captures everything between "?group_id=" and the next double quote, e.g.
        /// ?group_id=12345" gives "12345"; (?s) lets the capture span newlines.
        /// </summary>
        static readonly Regex GroupId = new Regex(@"(?s)\?group_id=(.+?)""", RegexOptions.Compiled);

        public static string GetCorrectProjectUrl(string originalProjectUrl)
        {
            var uri = new Uri(originalProjectUrl);
            var host = uri.Host;

            // Any host ending in "sourceforge.net" passes, e.g. "foo.sourceforge.net"; a malformed
            // or relative URL has already thrown in the Uri constructor.
            if (!host.EndsWith("sourceforge.net"))
            {
                throw new NotSupportedException("لطفا آدرس يك پروژه سورس فورج را وارد نمائيد");
            }

            string projectName;

            // Address of project doesn't have subdomain.
            if (host == "sourceforge.net" || host == "www.sourceforge.net" || originalProjectUrl.Contains(".sourceforge.net/projects/"))
            {
                // Segments = ["/", "projects/", "project_name/", "files/xx/xx/xx", "download"]

                projectName = uri.Segments[2].Replace("/", @"\").Replace(@"\", string.Empty).Trim();
            }
            else
            {
                // Address have subdomain - project= subdomain

                projectName = host.Replace(".sourceforge.net", string.Empty);
            }

            // An empty or "www" name yields an empty string instead of a URL, so callers must
            // check for it.
            if (projectName != "www" && projectName != string.Empty)
            {
                return "http://sourceforge.net/projects/" + projectName + "/";
            }
            else
            {
                return string.Empty;
            }
        }

        public static string GetProjectId(string html)
        {
            var match = GroupId.Match(html);

            if (!match.Success)
            {
                throw new NotSupportedException("امكان دريافت شماره پروژه نيست");
            }

            return match.Groups[1].Value;
        }

        public static string GetProjectRssUrl(string projectUrl)
        {
            // The trailing slash makes "files/" append as a new path segment.
            if (!projectUrl.EndsWith("/"))
                projectUrl += "/";

            string html = Downloader.FetchWebPage(projectUrl + "files/");

            string projectId = GetProjectId(html);

            // The feed URL asks for files newest first, limited to 50 entries.
            return "http://sourceforge.net/api/file/index/project-id/"
                   + projectId + "/mtime/desc/limit/50/rss";
        }

    }
}
