using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Threading;

sealed class WorkQueue
{
    private static Boolean isRunning = false;
    private static readonly Queue pending = new Queue();
    private static readonly Queue syncPending = Queue.Synchronized(pending);
    private static Thread worker = null;

    private static Amib.Threading.SmartThreadPool threadPool;

    /// <summary>
    /// Holds the ids waiting or importing. An id leaves only after its import ends, so adding it
    /// again meanwhile is ignored.
    /// </summary>
    private static List<String> queuedPageIds;

    /// <summary>
    /// Position of the post at which the running blog's import stops; 0 while it goes on.
    /// </summary>
    private static int stopPosition;

    /// <summary>
    /// Queues blogs (their PageId) for import. A blog already waiting or importing is not queued
    /// again.
    /// </summary>
    public static void AddItems(List<String> items)
    {
        lock (syncPending.SyncRoot)
        {
            if (queuedPageIds == null) { queuedPageIds = new List<String>(); }
            foreach (String item in items)
            {
                if (!queuedPageIds.Contains(item))
                {
                    queuedPageIds.Add(item);
                    syncPending.Enqueue(item);
                }
            }
        }
    }

    /// <summary>
    /// Starts the worker unless it runs. It imports the queued blogs in turn, each post as a
    /// FeedImporter work item on the pool, until a post is missing or the import is stopped.
    /// </summary>
    public static void Process()
    {
        lock (syncPending.SyncRoot)
        {
            if (isRunning) { return; }
            isRunning = true;
            // One pool is made on first use and kept.
            if (threadPool == null) { threadPool = new Amib.Threading.SmartThreadPool(); }
            worker = new Thread(Run);
            worker.IsBackground = true;
            worker.Start();
        }
    }

    /// <summary>
    /// Stops the running import after the post at this position.
    /// </summary>
    public static void StopAt(int position)
    {
        // Any nonzero value ends the loop before the next position. ImportBlog resets it to 0 when
        // each blog starts, so it acts on the running blog only.
        stopPosition = position;
    }

    /// <summary>
    /// the blog's address, or an empty string
    /// </summary>
    public static string GetAddress(string pageId)
    {
        try
        {
            using (SQLiteConnection conn = new SQLiteConnection())
            {
                conn.ConnectionString = AppPaths.GetConnectionString();
                conn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(@"SELECT [Url] FROM [Page] WHERE [PageId] = @pageId", conn))
                {
                    cmd.Parameters.AddWithValue("@pageId", pageId);
                    object value = cmd.ExecuteScalar();
                    // ExecuteScalar gives null for no row and DBNull for a NULL value; both give
                    // an empty string.
                    return value == null || value == DBNull.Value ? string.Empty : value.ToString();
                }
            }
        }
        catch (Exception ex)
        {
            Logger.WriteLog(ex.ToString(), Logger.LogLevel.ErorrCore);
            return string.Empty;
        }
    }

    private static void Run()
    {
        while (true)
        {
            String pageId;
            lock (syncPending.SyncRoot)
            {
                if (syncPending.Count == 0)
                {
                    isRunning = false;
                    return;
                }
                pageId = (String)syncPending.Dequeue();
            }
            ImportBlog(pageId);
            lock (syncPending.SyncRoot)
            {
                queuedPageIds.Remove(pageId);
            }
        }
    }

    private static void ImportBlog(String pageId)
    {
        // The trailing slash is trimmed so the feed path below joins with one slash.
        string address = GetAddress(pageId).TrimEnd('/');
        if (address == string.Empty)
        {
            Logger.WriteLog("No address for blog " + pageId, Logger.LogLevel.ErorrCore);
            return;
        }
        stopPosition = 0;
        for (int position = 1; stopPosition == 0; position++)
        {
            FeedImporter importer = new FeedImporter();
            importer.SetPosition(position);
            importer.SetUrl(address);
            // Each request asks for one post, so each position stands for exactly one post.
            importer.SetFeedUrl(address + "/feeds/posts/default?alt=rss&start-index=" + position + "&max-results=1");
            importer.SetOutputFolder(pageId);
            // GetResult waits for the work item, so posts import one at a time despite the pool.
            object result = threadPool.QueueWorkItem(importer.Import, null).GetResult();
            if (!(result is bool) || !(bool)result) { break; }
        }
    }
}
