/*
 * Covers two parts of the decoding pipeline. CEventToOutputsStrategy raises started and ended
 * events and passes each decoded block to its registered handlers. ProducerConsumerQueue runs
 * enqueued actions one after another and hands back a task for each action. The handlers write
 * into _calls, which is new for each test because xUnit builds a new class instance per test. The
 * queue tests use ManualResetEventSlim gates to keep an action running while the test enqueues,
 * cancels or waits, so the order of those calls is what they check.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DecodeUtils.DecStateMng;
using DecodeUtils.Events;
using Xunit;

namespace DecodeUtils.Tests
{
    public class OutputStrategyAndQueueTests
    {
        /// <summary>
        /// First and Second fill this list, so tests can see which handlers ran and in what order.
        /// </summary>
        private readonly List<string> _calls = new List<string>();

        private void First(object sender, CEventBlock block)
        {
            _calls.Add("first");
        }

        private void Second(object sender, CEventBlock block)
        {
            _calls.Add("second");
        }

        [Fact]
        public void OnDecodedEventCallsTheShownHandlers_StartedAndEndedAreRaised()
        {
            var strategy = new CEventToOutputsStrategy();
            var decoder = new CTestDecoder("Root");
            var started = 0;
            var ended = 0;
            strategy.EvtDecodingStarted += (s, e) => started++;
            strategy.EvtDecodingEnded += (s, e) => ended++;
            // The flag defaults to true on registration. Second is registered with false, so it is
            // not called.
            strategy.AddDecodedEvent(First);
            strategy.AddDecodedEvent(Second, false);

            strategy.OnDecodingStarted();
            strategy.OnDecodedEvent(new CEventBlock(), decoder);
            strategy.OnDecodingEnded();

            // AtLeastOneCallback is true because one handler is flagged.
            Assert.True(strategy.AtLeastOneCallback);
            Assert.Equal(new[] { "first" }, _calls);
            Assert.Equal(1, started);
            Assert.Equal(1, ended);
        }

        [Fact]
        public void AddingTheSameMethodAgainOnlyUpdatesItsFlag()
        {
            var strategy = new CEventToOutputsStrategy();
            strategy.AddDecodedEvent(First);
            // This delegate targets another instance but the same method, and it is taken as the
            // same entry. Its flag becomes false, and no second handler is added.
            strategy.AddDecodedEvent(new OutputStrategyAndQueueTests().First, false);

            strategy.OnDecodedEvent(new CEventBlock(), new CTestDecoder("Root"));

            // The only entry is now unflagged, so AtLeastOneCallback is false and nothing runs.
            Assert.False(strategy.AtLeastOneCallback);
            Assert.Empty(_calls);
        }

        [Fact]
        public void HandlersRunOnlyInModeToViewer()
        {
            var strategy = new CEventToOutputsStrategy(true, false, First);
            // The decoder's mode lacks ModeToViewer, so the handler passed to the constructor is
            // not called.
            var decoder = new CTestDecoder("Root") { DecoderMode = EDecoderModes.ModeFromInput | EDecoderModes.ModeToOutput };

            strategy.OnDecodedEvent(new CEventBlock(), decoder);

            Assert.Empty(_calls);
        }

        [Fact]
        public void QueueRunsActionsInOrder_CompletesOrFaultsTheirTasks()
        {
            var queue = new ProducerConsumerQueue();
            var order = new List<int>();

            // The middle action throws. Its task faults with that exception, and the third action
            // still runs.
            var tasks = new[]
            {
                queue.EnqueueTask(() => order.Add(1)),
                queue.EnqueueTask(() => throw new InvalidOperationException("fails")),
                queue.EnqueueTask(() => order.Add(3))
            };
            queue.WaitUntilOver();

            Assert.Equal(new[] { 1, 3 }, order);
            Assert.Equal(TaskStatus.RanToCompletion, tasks[0].Status);
            Assert.IsType<InvalidOperationException>(tasks[1].Exception.InnerException);
            Assert.Equal(TaskStatus.RanToCompletion, tasks[2].Status);
        }

        [Fact]
        public void WaitUntilOverWaitsForTheRunningActionAndWhatItEnqueues()
        {
            var queue = new ProducerConsumerQueue();
            var running = new ManualResetEventSlim();
            var nestedRan = false;
            var outer = queue.EnqueueTask(() =>
            {
                running.Set();
                Thread.Sleep(300);
                queue.EnqueueTask(() => nestedRan = true);
            });

            // Waiting on running makes sure the outer action has started, so WaitUntilOver has to
            // wait on work in progress, not on an empty queue. The 300 ms sleep means the nested
            // action is enqueued after the wait has begun, and it still runs before the wait
            // returns.
            running.Wait();
            queue.WaitUntilOver();

            Assert.True(outer.IsCompleted);
            Assert.True(nestedRan);
        }

        [Fact]
        public void WaitUntilOverReturnsWhenItsTimeoutPasses()
        {
            var queue = new ProducerConsumerQueue();
            var gate = new ManualResetEventSlim();
            var blocked = queue.EnqueueTask(() => gate.Wait());

            // The gate holds the action, so a 100 ms wait returns with it unfinished. The gate
            // opens after 200 ms, and the infinite wait then sees the action complete.
            queue.WaitUntilOver(TimeSpan.FromMilliseconds(100));
            Assert.False(blocked.IsCompleted);

            Task.Delay(200).ContinueWith(t => gate.Set());
            queue.WaitUntilOver(Timeout.InfiniteTimeSpan);
            Assert.True(blocked.IsCompleted);
        }

        [Fact]
        public void CancelCancelsWhatIsQueued_LaterWorkRuns_DisposeEndsTheQueue()
        {
            var queue = new ProducerConsumerQueue();
            var gate = new ManualResetEventSlim();
            // The gate keeps the first action running, so the second is still queued when Cancel
            // is called, and its task ends cancelled.
            queue.EnqueueTask(() => gate.Wait());
            var cancelled = queue.EnqueueTask(() => { });

            queue.Cancel();
            // Work enqueued after Cancel runs normally.
            var later = queue.EnqueueTask(() => { });
            gate.Set();
            queue.WaitUntilOver();

            Assert.True(cancelled.IsCanceled);
            Assert.Equal(TaskStatus.RanToCompletion, later.Status);

            // After Dispose, EnqueueTask throws InvalidOperationException.
            queue.Dispose();
            Action enqueue = () => queue.EnqueueTask(() => { });
            Assert.Throws<InvalidOperationException>(enqueue);
        }
    }
}
