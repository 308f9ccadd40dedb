/*
 * Checks CReaderFilter, which marks an event as a trigger, as shown in the viewer, or both,
 * according to a CDefaultDecoderOption. Trigger builds options with the trigger on, a byte pattern
 * 9370 under mask FFF0, a CRC error name and a list of the sides the trigger listens to. Each test
 * then feeds in frames and reads IsTrigger or ShowInViewerFilter on the returned event. The filter
 * records the first and current event dates in static fields of FilterAndTrigger, which all tests
 * and instances share, so the filter test resets FirstEventFound before it starts.
 */
using System.Collections.Generic;
using System.Linq;
using DecodeUtils.Enums;
using DecodeUtils.Events;
using MPModel.Enums;
using Xunit;

namespace DecodeUtils.Tests
{
    public class FilterAndTriggerTests
    {
        /// <summary>
        /// detectionFrames names the sides ("Card", "Reader") whose events the trigger considers.
        /// single limits a filter instance to one flagged event.
        /// </summary>
        private static CReaderFilter Trigger(ETriggerCondition condition, bool single = false, params string[] detectionFrames)
        {
            return new CReaderFilter(new CDefaultDecoderOption
            {
                ActivateTrigger = true,
                SingleTrigger = single,
                TriggerCondition = condition,
                ByteTrigger = "9370",
                MaskTrigger = "FFF0",
                ErrorTrigger = new List<string> { "CRC" },
                DetectionFrameTrigger = detectionFrames.ToList()
            });
        }

        [Fact]
        public void WithoutOptionsTheEventIsReturnedUnchanged()
        {
            var frame = Frames.Frame(ESender.PCD_A, "26");

            // With null options nothing changes: the same instance comes back, it is not a trigger
            // and it is still shown.
            var result = new CReaderFilter(null).FilterTriggerEvent(frame);

            Assert.Same(frame, result);
            Assert.False(result.IsTrigger);
            Assert.True(result.ShowInViewerFilter);
        }

        [Fact]
        public void ByteTriggerComparesUnderTheMaskFromTheListedDirection()
        {
            var cardOnly = Trigger(ETriggerCondition.Byte, false, "Card");

            // 9375 under mask FFF0 becomes 9370 and matches, but only the card-side frame counts.
            // 9570 stays 9570 under the mask and fails.
            Assert.False(cardOnly.FilterTriggerEvent(Frames.Frame(ESender.PCD_A, "9375")).IsTrigger);
            Assert.True(cardOnly.FilterTriggerEvent(Frames.Frame(ESender.PICC_A, "9375")).IsTrigger);
            Assert.False(cardOnly.FilterTriggerEvent(Frames.Frame(ESender.PICC_A, "9570")).IsTrigger);
        }

        [Fact]
        public void SingleTriggerFlagsOnlyTheFirstMatch_RepeatedFlagsEach()
        {
            var single = Trigger(ETriggerCondition.Byte, true, "Reader");
            var repeated = Trigger(ETriggerCondition.Byte, false, "Reader");

            // The single-trigger filter remembers its first hit, so an identical second frame is
            // not flagged. The repeated filter flags both.
            Assert.True(single.FilterTriggerEvent(Frames.Frame(ESender.PCD_A, "9370")).IsTrigger);
            Assert.False(single.FilterTriggerEvent(Frames.Frame(ESender.PCD_A, "9370")).IsTrigger);
            Assert.True(repeated.FilterTriggerEvent(Frames.Frame(ESender.PCD_A, "9370")).IsTrigger);
            Assert.True(repeated.FilterTriggerEvent(Frames.Frame(ESender.PCD_A, "9370")).IsTrigger);
        }

        [Fact]
        public void ErrorDetectionFrameAndFieldTriggers_AResetNeverTriggers()
        {
            var crcError = Frames.Frame(ESender.PICC_A, "0102");
            crcError.ValueNode.AddChild("CRC").EventNodeStatus = new CEventNodeStatus(CEventNodeStatus.ENodeStatusBase.CRC_ERROR);
            var otherError = Frames.Frame(ESender.PICC_A, "0102");
            otherError.ValueNode.AddChild("Bits").EventNodeStatus = new CEventNodeStatus(CEventNodeStatus.ENodeStatusBase.BIT_RATE_ERROR);
            var reset = Frames.Frame(ESender.PCD_A, "9370");
            reset.EventType = new CEventType(CEventType.EEventTypeBase.RESET);

            // The error trigger fires on the node that carries a CRC error but not on one that
            // carries a bit-rate error.
            Assert.True(Trigger(ETriggerCondition.Error).FilterTriggerEvent(crcError).IsTrigger);
            Assert.False(Trigger(ETriggerCondition.Error).FilterTriggerEvent(otherError).IsTrigger);
            // With "Reader" listed, a VCD frame is flagged and a VICC frame is not. A plain frame
            // under the Field condition is not flagged, and neither is the RESET event under the
            // detection-frame condition.
            Assert.True(Trigger(ETriggerCondition.DetectionFrame, false, "Reader").FilterTriggerEvent(Frames.Frame(ESender.VCD, "01")).IsTrigger);
            Assert.False(Trigger(ETriggerCondition.DetectionFrame, false, "Reader").FilterTriggerEvent(Frames.Frame(ESender.VICC, "01")).IsTrigger);
            Assert.False(Trigger(ETriggerCondition.Field, false, "Reader").FilterTriggerEvent(Frames.Frame(ESender.PCD_A, "9370")).IsTrigger);
            Assert.False(Trigger(ETriggerCondition.DetectionFrame, false, "Reader").FilterTriggerEvent(reset).IsTrigger);
        }

        [Fact]
        public void FilterShowsMatchingEventsAndKeepsTheDateOfTheFirst()
        {
            // Static state left by another test could otherwise hide the check on the first-event
            // date.
            FilterAndTrigger.FirstEventFound = false;
            var filter = new CReaderFilter(new CDefaultDecoderOption { ActivateFilter = true });

            // Under the default filter options the card frame is hidden, and a hidden event does
            // not count as the first event found.
            Assert.False(filter.FilterTriggerEvent(Frames.Frame(ESender.PICC_A, "04", 5)).ShowInViewerFilter);
            Assert.False(FilterAndTrigger.FirstEventFound);
            Assert.True(filter.FilterTriggerEvent(Frames.Frame(ESender.PCD_A, "26", 10)).ShowInViewerFilter);
            // A later shown event updates the current date, while the first date stays at 10.
            filter.FilterTriggerEvent(Frames.Frame(ESender.PCD_A, "26", 20));

            Assert.True(FilterAndTrigger.FirstEventFound);
            Assert.Equal(10, FilterAndTrigger.DateFirstEvent);
            Assert.Equal(20, FilterAndTrigger.CurrentDateEvent);
        }
    }
}
