using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Defiance
{
    /// <summary>
    /// Runs work off the calling thread and counts, per process tag, the work still running.
    /// </summary>
    public class ThreadManager
    {
        public static ThreadManager Instance { get; } = new ThreadManager();

        private readonly ConcurrentDictionary<ProcessTag, int> running = new ConcurrentDictionary<ProcessTag, int>();

        public Task RunOnNewThread(Action action, ProcessTag tag = ProcessTag.General)
        {
            return RunOnNewThread(() =>
            {
                action();
                return Task.CompletedTask;
            }, tag);
        }

        /// <summary>
        /// The returned task completes, or faults, with the work; the work stops counting as
        /// running before that.
        /// </summary>
        public Task RunOnNewThread(Func<Task> action, ProcessTag tag = ProcessTag.General)
        {
            running.AddOrUpdate(tag, 1, (_, count) => count + 1);
            return Task.Run(async () =>
            {
                try
                {
                    await action();
                }
                finally
                {
                    running.AddOrUpdate(tag, 0, (_, count) => count - 1);
                }
            });
        }

        internal bool IsRunning(ProcessTag tag)
        {
            return running.TryGetValue(tag, out int count) && count > 0;
        }
    }
}
