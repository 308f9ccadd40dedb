/*
 * Tests the decoder cache. A root in ModeToCache stores its decoded blocks in a
 * CFolderCacheContainer. A new root in ModeFromCache then reloads them and sends them to its
 * child, cut to the requested percentage segment, while the cache index keeps the full date range.
 * Other tests check that Abort removes the cache key and that CheckModes falls back to input when
 * there is no cache to read.
 */
using System;
using System.Collections.Generic;
using DecodeUtils.DecStateMng;
using DecodeUtils.Events;
using Xunit;

namespace DecodeUtils.Tests
{
    public class CacheTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test and calls Dispose after it, so each test
        /// starts with an empty container.
        /// </summary>
        private readonly CFolderCacheContainer _container = new CFolderCacheContainer();

        public void Dispose()
        {
            _container.Dispose();
        }

        /// <summary>
        /// The mode is set after AddOutput. The chain tests show that a root's mode is then read
        /// back on its descendants.
        /// </summary>
        private static CTestDecoder Tree(EDecoderModes modes, out CTestDecoder child)
        {
            var root = new CTestDecoder("Root");
            child = new CTestDecoder("Child");
            root.AddOutput(child);
            root.DecoderMode = modes;
            return root;
        }

        /// <summary>
        /// Decodes three blocks (dates 0 to 80) into the cache, and gives the dates the child got.
        /// </summary>
        private CTestDecoder SaveTrace(out List<double> childDates)
        {
            // Each Dated call becomes one block, so three blocks are saved.
            var root = Tree(EDecoderModes.ModeFromInput | EDecoderModes.ModeToOutput | EDecoderModes.ModeToCache, out var child);
            root.SetCacheManager(_container);
            root.SetCacheFile("trace.mplog");
            // A segment of 0 to 100 percent keeps the whole trace.
            root.SetSegmentFromTo(0, 100);
            root.Decode(new List<CTraceEvents> { Frames.Trace(Frames.Dated(0, 10, 20), Frames.Dated(30, 40, 50), Frames.Dated(60, 70, 80)) });
            root.WaitTree();
            childDates = child.ReceivedDates();
            return root;
        }

        private CTestDecoder Replay(float percentFrom, out CTestDecoder child, CFolderCacheContainer container = null)
        {
            // Builds a fresh tree each time, so it shares only the container with the tree that
            // saved the data.
            var root = Tree(EDecoderModes.ModeFromCache | EDecoderModes.ModeToOutput, out child);
            root.SetCacheManager(container ?? _container);
            root.SetSegmentFromTo(percentFrom, 100);
            root.LoadCacheData();
            root.WaitTree();
            return root;
        }

        [Fact]
        public void SavedBlocksAreReplayedToTheChildren()
        {
            // In every replay in these tests, CloseCacheStream is first called on the saving root.
            SaveTrace(out var savedDates).CloseCacheStream();

            Replay(0, out var child);

            Assert.Equal(new[] { 0.0, 10, 20, 30, 40, 50, 60, 70, 80 }, savedDates);
            Assert.Equal(savedDates, child.ReceivedDates());
            // The child receives three blocks, the same split as when the data was saved.
            Assert.Equal(3, child.ReceivedEvents.Count);
        }

        [Fact]
        public void ReplayIsCutToTheSegment_TheIndexKeepsTheEventDates()
        {
            SaveTrace(out _).CloseCacheStream();

            var root = Replay(50, out var child);

            // With dates 0 to 80, 50 percent falls at date 40, so the replay starts there. The
            // index still gives the full range of 0 to 80.
            Assert.Equal(new[] { 40.0, 50, 60, 70, 80 }, child.ReceivedDates());
            Assert.Equal(0, root.CacheGetMinEvtDate());
            Assert.Equal(80, root.CacheGetMaxEvtDate());
        }

        [Fact]
        public void ASecondCacheFileOfTheSameTreeGetsItsOwnIndex()
        {
            var root = SaveTrace(out _);
            root.CloseCacheStream();
            using var second = new CFolderCacheContainer();
            // InitBase and InitDecoder(false) reset the same tree so it can save a second trace
            // into a different container and file.
            root.InitBase();
            root.InitDecoder(false);
            root.SetCacheManager(second);
            root.SetCacheFile("second.mplog");
            root.Decode(new List<CTraceEvents> { Frames.Trace(Frames.Dated(100, 110), Frames.Dated(120, 130)) });
            root.WaitTree();
            root.CloseCacheStream();

            var replay = Replay(50, out var child, second);

            // The second file spans 100 to 130, so 50 percent is 115 and only 120 and 130 are
            // replayed. The min and max come from this file alone.
            Assert.Equal(new[] { 120.0, 130 }, child.ReceivedDates());
            Assert.Equal(100, replay.CacheGetMinEvtDate());
            Assert.Equal(130, replay.CacheGetMaxEvtDate());
        }

        [Fact]
        public void AbortInModeToCacheRemovesTheCacheKey_ThenCloseCacheStreamDoesNotThrow()
        {
            var root = SaveTrace(out _);
            // The cache is still open here, because SaveTrace does not close it.
            Assert.True(_container.ContainsKey("__Root"));

            root.Abort();
            root.CloseCacheStream();

            Assert.False(_container.ContainsKey("__Root"));
        }

        [Fact]
        public void FromCacheWithoutContainerFallsBackToInput()
        {
            var decoder = new CTestDecoder("Root") { DecoderMode = EDecoderModes.ModeFromCache | EDecoderModes.ModeToViewer };

            decoder.CheckModes();

            // No cache manager was set, so ModeFromCache becomes ModeFromInput and ModeToViewer
            // stays.
            Assert.Equal(EDecoderModes.ModeFromInput | EDecoderModes.ModeToViewer, decoder.DecoderMode);
        }

        [Fact]
        public void AParentWithoutCacheKeepsTheModeItsChildFound()
        {
            var root = Tree(EDecoderModes.ModeFromInput | EDecoderModes.ModeToOutput, out var child);
            child.DecoderMode = EDecoderModes.ModeFromCache | EDecoderModes.ModeToViewer;
            root.SetCacheManager(_container);
            // Creates a cache entry for the child only; the root has none.
            _container.GetFileStream("Root__Child").Dispose();

            root.CheckModes();

            Assert.Equal(EDecoderModes.ModeFromCache | EDecoderModes.ModeToViewer, child.DecoderMode);
        }
    }
}
