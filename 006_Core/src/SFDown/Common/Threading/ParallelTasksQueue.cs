using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SFDown.Common.Threading
{
    /// <summary>
    /// A TaskScheduler that runs at most maxParallel of its tasks at once, in the order queued.
    /// </summary>
    public class ParallelTasksQueue : TaskScheduler
    {
        private readonly int maxParallel;
        private readonly LinkedList<Task> tasks = new LinkedList<Task>();
        private int running;

        public ParallelTasksQueue(int maxParallel)
        {
            this.maxParallel = maxParallel;
        }

        protected override void QueueTask(Task task)
        {
            lock (tasks)
            {
                tasks.AddLast(task);
                if (running == maxParallel)
                    return;
                running++;
            }
            ThreadPool.UnsafeQueueUserWorkItem(_ => RunQueued(), null);
        }

        private void RunQueued()
        {
            while (true)
            {
                Task task;
                lock (tasks)
                {
                    if (tasks.Count == 0)
                    {
                        running--;
                        return;
                    }
                    task = tasks.First.Value;
                    tasks.RemoveFirst();
                }
                TryExecuteTask(task);
            }
        }

        // Inlining would run a task past the limit, so tasks only run on the queue's own workers.
        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            return false;
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            lock (tasks)
                return new List<Task>(tasks);
        }
    }
}
