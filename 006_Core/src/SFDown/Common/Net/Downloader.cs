using System;
using System.IO;
using System.Net;

namespace SFDown.Common.Net
{
    public static class Downloader
    {
        /// <summary>
        /// Size of the file at the url from a HEAD request, or -1 when it gives no size or fails.
        /// </summary>
        public static long GetUrlFileSize(string url)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "HEAD";
                using (var response = request.GetResponse())
                    return response.ContentLength;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        public static string FetchWebPage(string url)
        {
            using (var client = new WebClient())
                return client.DownloadString(url);
        }

        /// <summary>
        /// Saves the file at the url into the folder under its own name and reports the percent done.
        /// </summary>
        public static void DownloadFile(string url, string folder, Action<int> progress)
        {
            Directory.CreateDirectory(folder);
            var fileName = Path.GetFileName(Uri.UnescapeDataString(new Uri(url).AbsolutePath));
            var request = (HttpWebRequest)WebRequest.Create(url);
            using (var response = request.GetResponse())
            using (var input = response.GetResponseStream())
            using (var output = File.Create(Path.Combine(folder, fileName)))
            {
                var total = response.ContentLength;
                var buffer = new byte[8192];
                long done = 0;
                int read, percent = -1;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                    done += read;
                    if (total > 0 && done * 100 / total != percent)
                        progress(percent = (int)(done * 100 / total));
                }
                if (percent != 100)
                    progress(100);
            }
        }
    }
}
