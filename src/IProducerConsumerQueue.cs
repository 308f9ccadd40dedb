/*
 * Disposable work-queue contract: enqueue actions as tasks, cancel, or wait with optional timeout.
 */
using System;
using System.Threading.Tasks;


namespace DecodeUtils
{
    public interface IProducerConsumerQueue : IDisposable
    {
        void WaitUntilOver(TimeSpan? timeout = null);
        void Cancel();
        Task EnqueueTask(Action action);
    }
}
