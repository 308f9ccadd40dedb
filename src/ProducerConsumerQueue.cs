using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace DecodeUtils
{
    /// <summary>
    /// The producer-consumer queue houses work items (tasks) in the form of Action delegates and executes them on one or more consumer threads.
    /// </summary>
    public class ProducerConsumerQueue : IProducerConsumerQueue, IDisposable
    {
        #region Nested types

        #region WorkItem

        private class WorkItem
        {
            public readonly TaskCompletionSource<object> TaskSource;
            public readonly Action Action;
            public readonly CancellationToken CancelToken;

            public WorkItem(TaskCompletionSource<object> taskSource, Action action, CancellationToken cancelToken)
            {
                TaskSource = taskSource;
                Action = action;
                CancelToken = cancelToken;
            }
        }

        #endregion
        #endregion
        #region Fields

        private readonly object _sync = new object();
        /// <summary>
        /// The queue is unbounded, so Add never blocks. Items are taken in FIFO order.
        /// </summary>
        private BlockingCollection<WorkItem> _taskQ = new BlockingCollection<WorkItem>();
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Actions enqueued and not yet run (done, faulted or cancelled); guarded by _sync.
        /// </summary>
        private int _pendingCount;
        private Task[] _tasks;

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// The workers start at once and run for the life of the queue. Each one blocks waiting for
        /// items.
        /// </summary>
        public ProducerConsumerQueue(int workerCount = 1)
        {
            _tasks = CreateTasksToConsume(workerCount);
        }

        #endregion

        #region Methods

        public void WaitUntilOver(TimeSpan? timeout = null)
        {
            // Returns once every enqueued action has run, including those enqueued by running
            // actions, or when the timeout passes. It does not report which of the two happened.
            lock (_sync)
            {
                while (_pendingCount > 0 && Monitor.Wait(_sync, timeout ?? Timeout.InfiniteTimeSpan))
                {
                }
            }
        }

        private Task[] CreateTasksToConsume(int count)
        {
            var tasks = new Task[count];
            for (var i = 0; i < count; i++)
            {
                // LongRunning gives each consumer a dedicated thread instead of holding a pool
                // thread.
                tasks[i] = Task.Factory.StartNew(Consume, TaskCreationOptions.LongRunning);
            }
            return tasks;
        }

        /// <summary>
        /// Clears the queue and cancels the execution of Tasks/Action.
        /// </summary>
        public void Cancel()
        {
            // Items already queued carry the old token, so they are completed as canceled instead
            // of run. Items enqueued afterwards get the fresh token and run normally. The lock
            // keeps EnqueueTask from reading the token of the source being replaced.
            lock (_sync)
            {
                _cancellationTokenSource.Cancel();

                if (_cancellationTokenSource != null)
                    _cancellationTokenSource.Dispose();

                _cancellationTokenSource = new CancellationTokenSource();
            }
        }


        public void Dispose()
        {
            // No more items are accepted. Workers finish the items already queued and then leave
            // their loops. After this, EnqueueTask throws InvalidOperationException.
            _taskQ.CompleteAdding();
        }

        /// <summary>
        /// Enqueues a new action and completion source so that the action
        /// can be executed and the source's task can be returned.
        /// </summary>
        /// <param name="action">The action to be executed</param>
        /// <returns>The task associated with the action</returns>
        public Task EnqueueTask(Action action)
        {
            var tcs = new TaskCompletionSource<object>();
            lock (_sync)
            {
                // The current token is taken at enqueue time, which decides whether a later Cancel
                // affects this item.
                _taskQ.Add(new WorkItem(tcs, action, _cancellationTokenSource.Token));
                _pendingCount++;
            }
            return tcs.Task;
        }

        #region Consumer method

        /// <summary>
        /// Executes the actions of workitems taken from the queue until the queue is empty and the producing thread has completed.
        /// The queue may have multiple consumer methods running on different threads.
        /// </summary>
        private void Consume()
        {
            // Actions run under the invariant culture, so number and date formatting inside them
            // do not depend on the machine's locale.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // Blocks while the queue is empty. The loop ends only after CompleteAdding, once the
            // queue is drained.
            foreach (WorkItem workItem in _taskQ.GetConsumingEnumerable())
            {
                if (workItem.CancelToken.IsCancellationRequested)
                {
                    workItem.TaskSource.SetCanceled();
                }
                else
                {
                    try
                    {
                        workItem.Action();
                        workItem.TaskSource.SetResult(null);                        
                    }

                    catch (OperationCanceledException e)
                    {
                        // Only a cancellation raised with this item's own token counts as
                        // cancellation. Any other OperationCanceledException becomes a fault on
                        // the task.
                        if (e.CancellationToken == workItem.CancelToken)
                        {
                            workItem.TaskSource.SetCanceled();
                        }
                        else
                        {
                            workItem.TaskSource.SetException(e);
                        }
                    }

                    catch (Exception e)
                    {
                        workItem.TaskSource.SetException(e);
                    }

                }

                // One action less is pending; the waiters wake once none is left.
                lock (_sync)
                {
                    if (--_pendingCount == 0)
                    {
                        Monitor.PulseAll(_sync);
                    }
                }
            }

        }

        #endregion
        #endregion

    }
}
