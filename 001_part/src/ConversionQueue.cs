using System;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// The waiting list of blogs to convert. One worker converts them in turn, each with
/// DocumentGenerator.
/// </summary>
static class ConversionQueue
{
    private static readonly Queue<string> pending = new Queue<string>();
    private static Thread worker = null;
    private static bool stopping = false;

    public static void Add(List<string> blogIds)
    {
        lock (pending)
        {
            foreach (string id in blogIds)
            {
                pending.Enqueue(id);
            }
        }
    }

    public static void Add(string blogId)
    {
        Add(new List<string> { blogId });
    }

    /// <summary>
    /// starts the worker unless it is already running
    /// </summary>
    public static void Start()
    {
        lock (pending)
        {
            if (worker != null && worker.IsAlive) { return; }
            stopping = false;
            worker = new Thread(Run);
            worker.Start();
        }
    }

    /// <summary>
    /// Empties the waiting list. The worker ends after the blog it is converting.
    /// </summary>
    public static void Stop()
    {
        lock (pending)
        {
            stopping = true;
            pending.Clear();
        }
    }

    public static int PendingCount()
    {
        lock (pending)
        {
            return pending.Count;
        }
    }

    private static void Run()
    {
        while (true)
        {
            string blogId;
            lock (pending)
            {
                if (stopping || pending.Count == 0) { return; }
                blogId = pending.Dequeue();
            }
            try
            {
                DocumentGenerator generator = new DocumentGenerator();
                generator.Key(blogId);
                generator.Run(false);
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.ToString(), Logger.LogLevel.ErorrCore);
            }
        }
    }
}
