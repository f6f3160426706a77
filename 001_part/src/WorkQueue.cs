using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

sealed class WorkQueue
{
    private static Boolean isRunning = false;
    private static readonly Queue pending = new Queue();
    private static readonly Queue syncPending = Queue.Synchronized(pending);
    private static Thread worker = null;

    private static Amib.Threading.SmartThreadPool threadPool;

    private static List<String> names;
}
