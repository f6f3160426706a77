/*
 * Downloads the images of queued blogs in the background. AddItems puts PageIds on a synchronized
 * queue, and Process starts one background thread if none is running. Run drains the queue. For
 * each blog, DownloadImages reads the ImageLink rows not yet completed, fetches each address and
 * stores the bytes as a data address. isRunning is tested and changed only under the queue's
 * SyncRoot, so Process starts a new thread only after Run has found the queue empty and stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Net;
using System.Threading;

sealed class ImportQueue
{
    private static bool isRunning = false;
    private static readonly Queue pending = new Queue();
    /// <summary>
    /// The synchronized wrapper locks on the same SyncRoot that Process and Run use, so each
    /// Enqueue is ordered with respect to Run's emptiness check.
    /// </summary>
    private static readonly Queue syncPending = Queue.Synchronized(pending);
    private static Thread worker = null;
    public struct QueuedItem
    {
        public string PageId;
        public bool IsSelected;
    }
    private static List<QueuedItem> items;

    /// <summary>
    /// Queues blogs (by their PageId) for the image step.
    /// </summary>
    public static void AddItems(List<QueuedItem> newItems)
    {
        // A PageId already queued is queued again, and its remaining links are fetched twice.
        // AddItems does not start the worker; Process must be called afterwards.
        foreach (QueuedItem item in newItems)
        {
            syncPending.Enqueue(item);
        }
    }

    /// <summary>
    /// Starts the worker unless it runs. For each queued blog it downloads every image link not yet
    /// completed and stores it as a data address in [Base64], with its [Length], marked [Completed].
    /// </summary>
    public static void Process()
    {
        lock (syncPending.SyncRoot)
        {
            // A second Process while the worker runs does nothing; the running worker will also
            // reach items added meanwhile.
            if (isRunning) { return; }
            isRunning = true;
            worker = new Thread(Run);
            // A background thread does not keep the process alive when the application closes.
            worker.IsBackground = true;
            worker.Start();
        }
    }

    /// <summary>
    /// The icon of the blog's site, or null when it has no address or no icon.
    /// </summary>
    public static byte[] GetIconBytes(string key)
    {
        string address = WorkQueue.GetAddress(key);
        // Without a stored address, no request is made.
        if (address == string.Empty) { return null; }
        try
        {
            using (WebClient client = new WebClient())
            {
                return client.DownloadData(new Uri(new Uri(address), "/favicon.ico"));
            }
        }
        catch (Exception ex)
        {
            Logger.WriteLog(ex.ToString(), Logger.LogLevel.ErorrCore);
            return null;
        }
    }

    private static void Run()
    {
        while (true)
        {
            QueuedItem item;
            lock (syncPending.SyncRoot)
            {
                // isRunning is cleared under the same lock as the emptiness check. Items added
                // after this point need a new Process call.
                if (syncPending.Count == 0)
                {
                    isRunning = false;
                    return;
                }
                item = (QueuedItem)syncPending.Dequeue();
            }
            // Downloading happens outside the lock, so AddItems and Process are not blocked for
            // its duration.
            DownloadImages(item.PageId);
        }
    }

    private static void DownloadImages(string pageId)
    {
        try
        {
            using (SQLiteConnection conn = new SQLiteConnection())
            {
                conn.ConnectionString = AppPaths.GetConnectionString();
                conn.Open();
                // All links are read first, and the reader is closed before the updates run on the
                // same connection.
                List<KeyValuePair<long, string>> links = new List<KeyValuePair<long, string>>();
                // ifnull makes a NULL [Completed] count as 0, so those rows are fetched too.
                using (SQLiteCommand cmd = new SQLiteCommand(@"SELECT [ImageLinkId], [ImageLink] FROM [ImageLink] WHERE [PageId] = @pageId and ifnull([Completed], 0) = 0", conn))
                {
                    cmd.Parameters.AddWithValue("@pageId", pageId);
                    using (SQLiteDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            links.Add(new KeyValuePair<long, string>(dr.GetInt64(0), dr.GetString(1)));
                        }
                    }
                }
                foreach (KeyValuePair<long, string> link in links)
                {
                    try
                    {
                        byte[] data;
                        string type;
                        using (WebClient client = new WebClient())
                        {
                            data = client.DownloadData(link.Value);
                            // When the response has no Content-Type header, "image/png" is
                            // assumed.
                            type = client.ResponseHeaders[HttpResponseHeader.ContentType] ?? "image/png";
                        }
                        using (SQLiteCommand cmd = new SQLiteCommand(@"UPDATE [ImageLink] SET [Base64] = @base64, [Length] = @length, [Completed] = 1 WHERE [ImageLinkId] = @id", conn))
                        {
                            // For example, a JPEG response gives "data:image/jpeg;base64,"
                            // followed by the encoded bytes.
                            cmd.Parameters.AddWithValue("@base64", "data:" + type + ";base64," + Convert.ToBase64String(data));
                            cmd.Parameters.AddWithValue("@length", data.Length);
                            cmd.Parameters.AddWithValue("@id", link.Key);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed link is logged with its address and left not completed, so a
                        // later run for this blog tries it again.
                        Logger.WriteLog(ex + " " + link.Value, Logger.LogLevel.ErorrCore);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Reached when, for example, the connection cannot be opened. No link of this blog is
            // fetched then.
            Logger.WriteLog(ex.ToString(), Logger.LogLevel.ErorrCore);
        }
    }
}
