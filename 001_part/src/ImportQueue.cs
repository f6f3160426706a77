using System.Collections;
using System.Collections.Generic;
using System.Threading;

sealed class ImportQueue
{
    private static bool isRunning = false;
    private static readonly Queue pending = new Queue();
    private static readonly Queue syncPending = Queue.Synchronized(pending);
    private static Thread worker = null;
    public struct QueuedItem
    {
        public string FilePath;
        public bool IsSelected;
    }
    private static List<QueuedItem> items;
}
