// Stand-in for Amib.Threading's SmartThreadPool (BloggerToCHM's import work items), which no package serves here.
// Work items are handed on to the framework's ThreadPool; the result of each can be waited for.
using System.Threading;

namespace Amib.Threading
{
    public delegate object WorkItemCallback(object state);

    public interface IWorkItemResult
    {
        object GetResult();
    }

    public class SmartThreadPool
    {
        public IWorkItemResult QueueWorkItem(WorkItemCallback callback, object state)
        {
            WorkItem item = new WorkItem();
            ThreadPool.QueueUserWorkItem(delegate
            {
                try { item.Result = callback(state); }
                finally { item.Done.Set(); }
            });
            return item;
        }

        private sealed class WorkItem : IWorkItemResult
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public object Result;

            public object GetResult()
            {
                Done.WaitOne();
                return Result;
            }
        }
    }
}
