// Stand-in for the maker's MPModel library, written from DecodeUtils' calls.
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace MPModel.Tools.Benchmark
{
    /// <summary>
    /// Times each step per decoder and thread, and writes the elapsed time to the trace on Stop.
    /// </summary>
    public static class Watchlog
    {
        private static readonly ConcurrentDictionary<(string, string, int), Stopwatch> Watches =
            new ConcurrentDictionary<(string, string, int), Stopwatch>();

        public static void Start(string step, string decoderName, bool enabled)
        {
            if (!enabled)
            {
                return;
            }
            Watches[(step, decoderName, Thread.CurrentThread.ManagedThreadId)] = Stopwatch.StartNew();
        }

        public static void Stop(string step, string decoderName, bool enabled)
        {
            Stopwatch watch;
            if (!enabled || !Watches.TryRemove((step, decoderName, Thread.CurrentThread.ManagedThreadId), out watch))
            {
                return;
            }
            watch.Stop();
            Trace.WriteLine(string.Format("{0} {1}: {2} ms", step, decoderName, watch.Elapsed.TotalMilliseconds));
        }
    }
}
