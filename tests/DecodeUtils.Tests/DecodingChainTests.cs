/*
 * Tests how decoders joined by TreeBuilderHelper pass blocks to one another. It covers block
 * numbering and naming at the child, routing by decoder type, and the last block reaching every
 * level. It also covers exception recording, the split into blocks of 1024 events, and null input.
 * The remaining tests cover blocked output, adding and removing outputs, queue abort, state and
 * unlock events, and source device changes. Chain makes the first decoder the parent of all the
 * others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DecodeUtils.DecStateMng;
using DecodeUtils.Enums;
using DecodeUtils.Events;
using Xunit;

namespace DecodeUtils.Tests
{
    public class DecodingChainTests
    {
        private static Dictionary<string, CDecoder> Chain(params CTestDecoder[] decoders)
        {
            // ToDictionary throws on two decoders with the same name.
            var byName = decoders.ToDictionary(d => d.DecoderName, d => (CDecoder)d);
            // The first decoder is skipped, so it gets no parent entry and stays the root.
            var childToParent = decoders.Skip(1).Select(d => new KeyValuePair<string, List<string>>(d.DecoderName, new List<string> { decoders[0].DecoderName }));
            TreeBuilderHelper.Build(byName, childToParent);
            return byName;
        }

        [Fact]
        public void DecodedTraceReachesTheChildStrategy_NumberedAndNamed_ThenTheLastBlock()
        {
            var root = new CTestDecoder("Root");
            var child = new CTestDecoder("Child");
            Chain(root, child);

            root.Decode(new List<CTraceEvents> { Frames.Trace(Frames.Dated(1, 2, 3)) });
            root.EndDecoding();
            // WaitTree comes after EndDecoding, so the last block has been shown before the
            // assertions.
            root.WaitTree();

            // The child shows two blocks: the data block, then the last block.
            Assert.Equal(2, child.ShownBlocks.Count);
            var block = child.ShownBlocks[0];
            // Block numbering starts at 1.
            Assert.Equal(1, block.NumberOfBlock);
            Assert.Equal("Child", block.DecoderName);
            Assert.Equal(new[] { 1.0, 2, 3 }, block.EventList.Select(e => e.EventDate));
            // Both the block and each of its events carry the child's name, not the root's.
            Assert.All(block.EventList, e => Assert.Equal("Child", e.DecoderName));
            Assert.True(child.ShownBlocks[1].IsLastBlock);
        }

        [Fact]
        public void BlocksReachOnlyTheChildrenThatCanDecodeThem()
        {
            var root = new CTestDecoder("Root") { OutputType = EDecoderType.CONTACTLESS };
            var contactless = new CTestDecoder("Contactless", EDecoderType.CONTACTLESS);
            var contact = new CTestDecoder("Contact", EDecoderType.CONTACT);
            Chain(root, contactless, contact);

            root.Decode(new List<CTraceEvents> { Frames.Trace(Frames.Dated(1)) });
            root.WaitTree();

            // The root's output type is CONTACTLESS, so only the CONTACTLESS child receives the
            // event.
            Assert.Equal(new[] { 1.0 }, contactless.ReceivedDates());
            Assert.Empty(contact.ReceivedEvents);
            // A block of default type is accepted even by a CONTACT decoder. A decoder built
            // without a type accepts a CONTACT block.
            Assert.True(contact.CanDecode(new CEventBlock()));
            Assert.True(new CTestDecoder("Any").CanDecode(new CEventBlock { BlockType = EDecoderType.CONTACT }));
        }

        [Fact]
        public void TheLastBlockGoesDownToEveryStrategy_EndDecodingFinishesTheInnerDecoders()
        {
            var root = new CTestDecoder("Root");
            var middle = new CTestDecoder("Middle");
            var leaf = new CTestDecoder("Leaf");
            Chain(root, middle);
            // The leaf is joined by AddOutput directly, so both ways of building the tree are
            // covered.
            middle.AddOutput(leaf);
            var middleEnded = false;
            middle.EventToOutputStrategy.EvtDecodingEnded += (s, e) => middleEnded = true;

            root.Decode(new List<CTraceEvents> { Frames.Trace(Frames.Dated(1)) });
            root.EndDecoding();
            root.WaitTree();

            foreach (var decoder in new[] { root, middle, leaf })
            {
                // Each level's strategy shows exactly one last block.
                Assert.Single(decoder.ShownBlocks, b => b.IsLastBlock);
            }
            Assert.True(middleEnded);
            // The middle decoder is FINISHED, so EndDecoding on the root also finishes the inner
            // decoders.
            Assert.Equal(EDecoderState.FINISHED, middle.DecoderState);
            Assert.Equal(new[] { 1.0 }, leaf.ReceivedDates());
        }

        [Fact]
        public void ADecodeThatThrowsIsRecordedInExceptionsList()
        {
            var root = new CTestDecoder("Root");
            // The child throws from Decode. The test expects this exception to be recorded, not
            // thrown out of WaitTree.
            var child = new CTestDecoder("Child") { ThrowOnDecode = true };
            Chain(root, child);

            root.Decode(new List<CTraceEvents> { Frames.Trace(Frames.Dated(1)) });
            root.WaitTree();

            var error = Assert.Single(child.ExceptionsList);
            // The recorded exception wraps the thrown one: its message mentions "bad frame" and
            // its inner exception is the InvalidOperationException.
            Assert.Contains("bad frame", error.Message);
            Assert.IsType<InvalidOperationException>(error.InnerException);
        }

        [Fact]
        public void SpyTraceIsCutIntoBlocksOfAtMost1024EventsPerProtocol()
        {
            var root = new CTestDecoder("Root");
            var child = new CTestDecoder("Child");
            Chain(root, child);
            // There are 1500 events dated 0 to 1499, followed by a second list that holds one
            // event dated 5000.
            var many = Frames.Dated(Enumerable.Range(0, 1500).Select(i => (double)i).ToArray());

            root.Decode(new List<CTraceEvents> { Frames.Trace(many, Frames.Dated(5000)) });
            root.WaitTree();

            // 1500 events split into 1024 and 476, and the second list adds a block of 1. That
            // gives three blocks numbered 1 to 3.
            Assert.Equal(new[] { 1024, 476, 1 }, child.ReceivedEvents.Select(b => b.Count));
            Assert.Equal(new[] { 1, 2, 3 }, child.ShownBlocks.Select(b => b.NumberOfBlock));
        }

        [Fact]
        public void NullOrEmptyTraceListDecodesNothing()
        {
            var root = new CTestDecoder("Root");

            // The cast picks the list overload. A null list must return without decoding anything
            // or throwing.
            root.Decode((List<CTraceEvents>)null);

            Assert.Empty(root.ReceivedEvents);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PreventDecoderToSendEventsToOutputKeepsBlocksFromTheChildren(bool withStrategy)
        {
            var root = new CTestDecoder("Root");
            if (!withStrategy)
            {
                // With the strategy removed, the flag must still be kept on the decoder itself.
                root.EventToOutputStrategy = null;
            }
            root.PreventDecoderToSendEventsToOutput = true;
            var child = new CTestDecoder("Child");
            Chain(root, child);

            root.Decode(new List<CTraceEvents> { Frames.Trace(Frames.Dated(1)) });
            root.WaitTree();

            Assert.True(root.PreventDecoderToSendEventsToOutput);
            // With the flag set, the child receives nothing, with or without a strategy on the
            // root.
            Assert.Empty(child.ReceivedEvents);
        }

        [Fact]
        public void TreeBuilderJoinsDecoders_OutputsAreAddedOnceAndRemoved()
        {
            var root = new CTestDecoder("Root");
            var first = new CTestDecoder("First");
            var second = new CTestDecoder("Second");
            var grandChild = new CTestDecoder("GrandChild");
            TreeBuilderHelper.Build(new Dictionary<string, CDecoder> { { "Root", root }, { "First", first }, { "Second", second }, { "GrandChild", grandChild } },
                new Dictionary<string, List<string>> { { "First", new List<string> { "Root" } }, { "Second", new List<string> { "Root" } }, { "GrandChild", new List<string> { "First" } } });
            // Adding an output that is already present does not add it twice, so the names stay
            // First and Second.
            root.AddOutput(first);

            Assert.Equal(new[] { "First", "Second" }, root.GetOutputNames());
            Assert.True(root.HasOutputInList("Second"));
            Assert.Same(first, grandChild.ParentNode);
            Assert.Equal("First", grandChild.ParentDecoderName);
            // The grandchild is two levels below the root.
            Assert.Equal(2, grandChild.Depth);
            Assert.True(root.IsRootNode);
            Assert.False(first.IsRootNode);

            root.DecoderMode = EDecoderModes.ModeFromCache | EDecoderModes.ModeToOutput;
            // A mode set on the root after the tree is built is read back on the grandchild.
            Assert.Equal(root.DecoderMode, grandChild.DecoderMode);

            root.RemoveOutput(second);
            // Removing an output clears the child's parent and sets its parent name to an empty
            // string.
            Assert.Null(second.ParentNode);
            Assert.Equal(string.Empty, second.ParentDecoderName);
            Assert.Equal(new[] { first }, root.ChildrenNodes);
            // Clear removes every output, and each former child becomes a root again.
            root.Clear();
            Assert.Empty(root.GetOutputNames());
            Assert.Null(first.ParentNode);
            Assert.Equal(string.Empty, first.ParentDecoderName);
            Assert.True(first.IsRootNode);
        }

        [Fact]
        public void AbortCancelsQueuedWork_SetsIsAborted_RaisesDecodingAborted()
        {
            var decoder = new CTestDecoder("Root");
            var aborted = false;
            decoder.DecodingAborted += (s, e) => aborted = true;
            var gate = new ManualResetEventSlim();
            // The gate holds the queue's worker, so the second task is still waiting when Abort
            // runs. Without the gate, the empty task could finish first and never be cancelled.
            decoder.ProducerConsumerQueue.EnqueueTask(() => gate.Wait());
            var queued = decoder.ProducerConsumerQueue.EnqueueTask(() => { });

            decoder.Abort();
            // Releasing the gate lets the blocked task end so that WaitUntilOver can return.
            gate.Set();
            decoder.ProducerConsumerQueue.WaitUntilOver();

            Assert.True(decoder.IsAborted);
            Assert.True(aborted);
            Assert.True(queued.IsCanceled);
        }

        [Fact]
        public void ChangeStateAndUnlockDecoderRaiseTheirEvents_WithoutHandlerTheyReturnFalse()
        {
            var decoder = new CTestDecoder("Root");
            // With no handler attached, both methods return false.
            Assert.False(decoder.ChangeState(10));
            Assert.False(decoder.ChangeUnlockDecoder(new List<string>()));

            double state = 0;
            List<string> unlocked = null;
            decoder.StateChange += (s, e) => state = e.State;
            decoder.UnlockDecoderChange += (s, e) => unlocked = e.UnlockDecoder;

            Assert.True(decoder.ChangeState(42));
            Assert.Equal(42, state);

            // An empty licence list unlocks only the protocols that need no licence: ISO 14443 and
            // ISO 7816-3, but not the others listed.
            decoder.Unlock(new string[0]);
            Assert.Contains("ISO 14443", unlocked);
            Assert.Contains("ISO 7816-3", unlocked);
            Assert.DoesNotContain("HCI", unlocked);
            Assert.DoesNotContain("EMVCo", unlocked);
            Assert.DoesNotContain("NFC Forum", unlocked);
            Assert.DoesNotContain("Logic S1", unlocked);
            var openToAll = unlocked.Count;

            // A licence whose number (characters 16 to 19) opens no decoder adds nothing.
            decoder.Unlock(new[] { "ABCDEFGHIJKLMNOP0000" });
            // The count is unchanged, so that licence opened nothing more.
            Assert.Equal(openToAll, unlocked.Count);
        }

        [Fact]
        public void SourceDeviceChangedReachesEveryLiveDecoder()
        {
            var first = new CTestDecoder("First");
            var second = new CTestDecoder("Second");
            var device = new SpyDevice("MP 300 X Y 010203", "6B 10 2.5", false);

            // The change is raised on the first decoder only, yet the second one also sees the
            // device.
            first.OnSourceDeviceChanged(new SourceDeviceChangeEventArgs(device));

            Assert.Same(device, first.SourceDevice);
            Assert.Same(device, second.SourceDevice);
            first.Dispose();
            second.Dispose();
        }
    }
}
