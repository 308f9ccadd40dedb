/*
 * Checks that clones and copy constructors keep what their sources hold. The types covered are
 * decoders, output strategies, event types, traces, timings, node statuses, log events, blocks and
 * event copies. Where a member is compared with Assert.Same, the copy shares the source's object.
 * Where it is compared with Assert.NotSame, the copy holds a new object.
 */
using System.Collections.Generic;
using DecodeUtils.Enums;
using DecodeUtils.Events;
using MPModel.Enums;
using Xunit;

namespace DecodeUtils.Tests
{
    public class CloneTests
    {
        [Fact]
        public void ClonedDecoderTriggersLikeItsSource_AndKeepsItsCallback()
        {
            // These options set a single trigger on the byte 26, so the filter below fires only
            // once.
            var decoder = new CTestDecoder("Root")
            {
                DecoderOptions = new CDefaultDecoderOption
                {
                    ActivateTrigger = true,
                    SingleTrigger = true,
                    TriggerCondition = ETriggerCondition.Byte,
                    ByteTrigger = "26",
                    DetectionFrameTrigger = new List<string> { "Reader" }
                }
            };

            var clone = decoder.Clone();
            // The filter is built from the clone's options, so it triggers only if the clone kept
            // the source's trigger settings.
            var filter = new CReaderFilter(clone.DecoderOptions);

            Assert.IsType<CTestDecoder>(clone);
            Assert.Equal("Root", clone.DecoderName);
            Assert.True(clone.EventToOutputStrategy.AtLeastOneCallback);
            // The second call on the same frame does not trigger, so the filter remembers that its
            // single trigger has already fired.
            Assert.True(filter.FilterTriggerEvent(Frames.Frame(ESender.PCD_A, "26")).IsTrigger);
            Assert.False(filter.FilterTriggerEvent(Frames.Frame(ESender.PCD_A, "26")).IsTrigger);
        }

        [Fact]
        public void CopiesKeepWhatTheirSourceHolds()
        {
            var strategy = new CEventToOutputsStrategy(true, true, (s, b) => { });
            // The copy constructor keeps both flags given to the source strategy.
            var strategyCopy = new CEventToOutputsStrategy(strategy);
            Assert.True(strategyCopy.PreventSendEventsToOutput);
            Assert.True(strategyCopy.AtLeastOneCallback);

            var type = new CEventType(CEventType.EEventTypeBase.RESET);
            var target = new CEventType();
            // CloneProperties writes into the given target instead of returning a new object.
            type.CloneProperties(target);
            Assert.True(target.IsType(CEventType.EEventTypeBase.RESET));

            var flags = new CContactLessConfigurationFlags(new byte[] { 0x20 });
            var trace = new CTraceEvents { ConfigurationFlags = flags, DataRateType = EDataRateType.B, TypeOfDevice = EType.ContactLess };
            var traceCopy = new CTraceEvents(trace);
            // The configuration flags object is shared with the copy, not duplicated.
            Assert.Same(flags, traceCopy.ConfigurationFlags);
            Assert.Equal(EDataRateType.B, traceCopy.DataRateType);
            Assert.Equal(EType.ContactLess, traceCopy.TypeOfDevice);

            var timing = new CTestTiming { TimingLabel = "FDT", DateUnit = CConfigurationFlags.EEventDateUnit.CardClock };
            // The detail is stored under the key "fdt", with an end value of 5.
            var detail = timing.AddDetail("fdt", "FDT", 1, 5);
            detail.TimingDetailLinkedObject = new CEventTimingDetailLinkedObject { LinkedTimingMessage = "late" };
            var timingCopy = timing.Clone();
            var detailCopy = timingCopy.TimingsDetails["fdt"];
            Assert.Equal("FDT", timingCopy.TimingLabel);
            Assert.Equal(CConfigurationFlags.EEventDateUnit.CardClock, timingCopy.DateUnit);
            // Each detail is a new object in the cloned timing, but its linked object is the same
            // instance as the source's.
            Assert.NotSame(detail, detailCopy);
            Assert.Equal(5, detailCopy.TimingEndValue);
            Assert.True(detailCopy.Completed);
            Assert.Same(detail.TimingDetailLinkedObject, detailCopy.TimingDetailLinkedObject);

            // The status name and description survive the clone. The CRC_ERROR status uses the CRC
            // A description.
            var status = new CEventNodeStatus(CEventNodeStatus.ENodeStatusBase.CRC_ERROR).Clone();
            Assert.Equal(CEventNodeStatus.CRC_ERROR, status.StatusName);
            Assert.Equal(CEventNodeStatus.CRC_ERROR_A_DESC, status.StatusDescription);
        }

        [Fact]
        public void MPLogEventCloneCopiesANewEventAndOneWithTimingAndLinkedObject()
        {
            // A clone of a default event with no timing or linked object still gives an event.
            Assert.NotNull(new CMPLogEvent().Clone());

            var mplogEvent = new CMPLogEvent { EventTiming = new CTestTiming(), LinkedObject = new CTestLinkedObject(), EventDate = 12, Direction = ESender.ICC };
            var clone = mplogEvent.Clone();

            Assert.Same(mplogEvent.EventTiming, clone.EventTiming);
            Assert.Same(mplogEvent.LinkedObject, clone.LinkedObject);
            // Assert.Equal goes through Equals, so the clone must compare equal to its source
            // although it is a different object.
            Assert.Equal(mplogEvent, clone);
        }

        [Fact]
        public void BlockCloneAndEventCopiesGiveTheExpectedEvents()
        {
            var frame = Frames.Frame(ESender.PICC_A, "04AB12CD", 7);
            frame.ValueNode.AddChild("UID", 4);
            frame.ProtocolName = "ISO 14443";
            frame.ShortTitle = "REQA";
            var block = new CEventBlock { NumberOfBlock = 3, DecoderName = "Root", LineName = "Line 1", EventList = new List<CEventBase> { frame } };

            // The cloned block has a new list that holds the same event objects and keeps its
            // number and names.
            var blockClone = block.Clone();
            var whole = new CEvent(frame);
            // Takes two bytes from index 1, so 04 AB 12 CD gives AB12. The copy keeps the source's
            // titles.
            var part = new CEvent(frame, 1, 2);

            Assert.NotSame(block.EventList, blockClone.EventList);
            Assert.Same(frame, Assert.Single(blockClone.EventList));
            Assert.Equal(3, blockClone.NumberOfBlock);
            Assert.Equal("Root", blockClone.DecoderName);
            Assert.Equal("Line 1", blockClone.LineName);
            Assert.Equal("ISO 14443", whole.ProtocolName);
            Assert.Equal("REQA", part.ShortTitle);
            Assert.Equal("04AB12CD", whole.GetBytesString());
            Assert.Equal(frame.ToString(), whole.ToString());
            Assert.Equal("AB12", part.GetBytesString());
            // The part still equals its source, although it holds only two of the four bytes.
            Assert.Equal(frame, part);
        }
    }
}
