/*
 * Scans the current user's Software\DownloadManager registry subkeys for entries whose Url0 host
 * ends in hotfile.com, then rewrites each entry's Path and Host values. FixIt runs the full scan
 * first, then writes each collected IdmModel back through its stored key path.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace HotfileFixer
{
    class HotFileFixer
    {
        /// <summary>
        /// Returns null when the DownloadManager key is absent, otherwise a possibly empty list;
        /// FixIt treats both as nothing to do.
        /// </summary>
        static List<IdmModel> findAllIdmSubKeys()
        {
            List<IdmModel> urls = new List<IdmModel>();
            RegistryKey rKey = Registry.CurrentUser.OpenSubKey(@"Software\DownloadManager");
            if (rKey == null)
                return null;

            string[] subKeys = rKey.GetSubKeyNames();
            foreach (string subKey in subKeys)
            {
                string path = @"Software\DownloadManager\" + subKey;

                RegistryKey rKeyUrl = Registry.CurrentUser.OpenSubKey(path);
                if (rKeyUrl == null)
                    continue;

                object url = rKeyUrl.GetValue("Url0");
                rKeyUrl.Close();

                if (url == null)
                    continue;

                // A Url0 that is not an absolute URI makes this constructor throw, which ends the
                // whole scan.
                Uri uri = new Uri(url.ToString());
                if (uri.Host.ToLower().EndsWith("hotfile.com"))
                {
                    urls.Add(new IdmModel { RegistryKey = path, OriginalUrl = url.ToString() });
                }
            }
            rKey.Close();

            return urls;
        }

        static void writeFixedUrl(IdmModel item)
        {
            if (item == null || String.IsNullOrEmpty(item.OriginalUrl))
                return;

            string path = item.RegistryKey;
            Uri uri = new Uri(item.OriginalUrl);

            RegistryKey rKey = Registry.CurrentUser.OpenSubKey(path, true);
            if (rKey != null)
            {
                Console.WriteLine("Fixing {0} @ {1}", item.OriginalUrl, item.RegistryKey);
                using (rKey)
                {
                    // Keeps the first three path segments: for a URL path /dl/1/ab/f.zip, Segments
                    // are /, dl/, 1/, ab/, f.zip, so Path becomes /dl/1/ab/; fewer segments throw.
                    rKey.SetValue("Path", @"/" + uri.Segments[1].Replace("/", String.Empty) + "/" + uri.Segments[2].Replace("/", String.Empty) + "/" + uri.Segments[3].Replace("/", String.Empty) + "/");
                    rKey.SetValue("Host", "hotfile.com");
                }
            }
        }

        public static void FixIt()
        {
            List<IdmModel> items = findAllIdmSubKeys();

            if (items == null || items.Count == 0)
                return;

            foreach (IdmModel item in items)
            {
                writeFixedUrl(item);
            }
        }
    }
}
