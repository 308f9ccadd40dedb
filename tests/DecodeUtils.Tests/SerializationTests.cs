/*
 * Checks event timings and the ways an event leaves and comes back: XML through
 * XmlSerializer<CEvent>, the decoder's compressed cache format, and the flattened DetailedEvent
 * view. FullEvent builds an event that carries a non-default event type, a node with a status, a
 * CTestTiming with a linked object on its detail, and a CTestLinkedObject. AssertSameEvent checks
 * that each of these comes back with its runtime type and values. The timing tests call Finalyse,
 * which turns each detail's start and end into a value and its text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using DecodeUtils.Enums;
using DecodeUtils.Events;
using DecodeUtils.Events.MPMLite;
using MPModel.Enums;
using Xunit;

namespace DecodeUtils.Tests
{
    public class SerializationTests
    {
        /// <summary>
        /// Each part whose subtype must survive serialization is set here, so a lost type shows up
        /// as a failed IsType in AssertSameEvent.
        /// </summary>
        private static CEvent FullEvent()
        {
            var fullEvent = Frames.Frame(ESender.PICC_A, "4400", 25);
            fullEvent.EventType = new CEventType(CEventType.EEventTypeBase.CARD_MUTE);
            fullEvent.ValueNode.Value = "ATQA";
            fullEvent.ValueNode.AddChild("UID size", 1).EventNodeStatus = new CEventNodeStatus(CEventNodeStatus.ENodeStatusBase.FRAME_NOT_COMPLETE);
            var timing = new CTestTiming { TimingLabel = "FDT" };
            timing.AddDetail("fdt", "FDT", 1000, 87000).TimingDetailLinkedObject =
                new CEventTimingDetailLinkedObject { LinkedTimingMessage = "late", LinkedTimingValue = 3 };
            fullEvent.EventTiming = timing;
            fullEvent.LinkedObject = new CTestLinkedObject { Note = "error" };
            return fullEvent;
        }

        private static void AssertSameEvent(CEvent expected, CEvent actual)
        {
            // Equality does not cover bytes or status, so those and the other parts are checked
            // one by one.
            Assert.Equal(expected, actual);
            Assert.Equal(expected.GetBytesString(), actual.GetBytesString());
            Assert.True(actual.EventType.IsType(CEventType.EEventTypeBase.CARD_MUTE));
            Assert.Equal(expected.ToString(), actual.ToString());
            Assert.Equal(CEventNodeStatus.FRAME_NOT_COMPLETE_DESC, actual.GetEventStatusLabel());
            var detail = Assert.IsType<CTestTiming>(actual.EventTiming).TimingsDetails["fdt"];
            Assert.Equal(87000, detail.TimingEndValue);
            Assert.Equal("late", detail.TimingDetailLinkedObject.LinkedTimingMessage);
            Assert.Equal(3, detail.TimingDetailLinkedObject.LinkedTimingValue);
            Assert.IsType<CTestLinkedObject>(actual.LinkedObject);
        }

        [Fact]
        public void TimingsAreFoundAndFinalysedInTheInternalUnit()
        {
            // The expected texts use "." as the decimal separator, which invariant culture gives.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var timing = new CTestTiming();
            var fdt = timing.AddDetail("fdt", "FDT", 1000, 2501000);
            var second = timing.AddDetail("fdt2", "FDT", 0, 500);
            var micro = timing.AddDetail("frame", "Frame time", 0, 2000);
            var late = timing.AddDetail("late", "Late", 0, 2e9);
            // The start, 3500, lies after the end, 1000, which gives a negative span.
            var negative = timing.AddDetail("neg", "Negative", 3500, 1000);

            // FindTiming returns the first detail with that name. FindTimingContain matches part
            // of a name, here "time" in "Frame time".
            Assert.Same(fdt, timing.FindTiming("FDT"));
            Assert.Same(micro, timing.FindTimingContain("time"));
            Assert.Equal(new[] { fdt, second }, timing.FindAllTimings("FDT"));
            Assert.Null(timing.FindTiming("None"));

            timing.Finalyse();

            // Each value is end minus start in nanoseconds, shown in the largest fitting unit.
            // 2501000 - 1000 = 2500000 ns reads 2.5 ms, 2000 ns reads 2 µs, and 2e9 ns reads 2 s.
            // The label is the name, " = " and that text.
            Assert.Equal("FDT = 2.5 ms", fdt.TimingLabel);
            Assert.Equal("500 ns", second.TimingValueString);
            Assert.Equal("2 \u00b5s", micro.TimingValueString);
            Assert.Equal("2 s", late.TimingValueString);
            // The negative span is clamped to 0.
            Assert.Equal(0, negative.TimingValue);
        }

        [Fact]
        public void CardClockTimingsPrintAClockCount_DetailsCompleteOnceAnEndIsSet()
        {
            var timing = new CTestTiming { DateUnit = CConfigurationFlags.EEventDateUnit.CardClock };
            var detail = timing.AddDetail("fdt", "FDT", 100, 1272);

            timing.Finalyse();

            // In card-clock units the value is a plain count: 1272 - 100 = 1172 clk.
            Assert.Equal("FDT = 1172 clk", detail.TimingLabel);
            Assert.True(detail.Completed);
            // A detail with no end set is not complete.
            Assert.False(new CEventTimingDetail().Completed);
        }

        [Fact]
        public void EventGoesThroughXmlAndComesBackWithItsSubtypes()
        {
            var serializer = new XmlSerializer<CEvent>();
            var source = FullEvent();

            // The same event goes through four pairs of overloads: a file path, a stream rewound
            // to 0, a text writer and reader, and an XmlWriter with an XmlReader.
            var path = Path.GetTempFileName();
            serializer.Serialize(path, source);
            AssertSameEvent(source, serializer.Deserialize(path));
            File.Delete(path);

            var stream = new MemoryStream();
            serializer.Serialize(stream, source);
            stream.Position = 0;
            AssertSameEvent(source, serializer.Deserialize(stream));

            var text = new StringWriter();
            serializer.Serialize(text, source);
            AssertSameEvent(source, serializer.Deserialize(new StringReader(text.ToString())));

            var xml = new StringBuilder();
            // The writer is disposed before the builder is read, so all of its output is flushed
            // first.
            using (var writer = XmlWriter.Create(xml))
            {
                serializer.Serialize(writer, source);
            }
            AssertSameEvent(source, serializer.Deserialize(XmlReader.Create(new StringReader(xml.ToString()))));
        }

        [Fact]
        public void AWrapperTypeThatIsNoSubtypeOfItsBaseIsReadAsTheBase()
        {
            var serializer = new XmlSerializer<CEvent>();
            var text = new StringWriter();
            serializer.Serialize(text, FullEvent());

            // The event type's written type name is replaced with that of an unrelated class.
            // Reading falls back to CEventType and keeps CARD_MUTE.
            var document = text.ToString().Replace(typeof(CEventType).AssemblyQualifiedName, typeof(CEventNodeStatus).AssemblyQualifiedName);

            Assert.True(serializer.Deserialize(new StringReader(document)).EventType.IsType(CEventType.EEventTypeBase.CARD_MUTE));
        }

        [Fact]
        public void XmlWithADoctypeIsRefused()
        {
            var document = "<!DOCTYPE CEvent []><CEvent/>";

            var error = Record.Exception(() => new XmlSerializer<CEvent>().Deserialize(new MemoryStream(Encoding.UTF8.GetBytes(document))));

            // The refusal may arrive as an XmlException directly or wrapped as the inner
            // exception.
            Assert.IsType<XmlException>(error.InnerException ?? error);
        }

        [Fact]
        public void EventBlockGoesThroughTheCacheFormatterWhole()
        {
            var source = FullEvent();
            // A value is set on the linked object's AssociatedType to check that it also survives
            // the cache format.
            source.EventTiming.TimingsDetails["fdt"].TimingDetailLinkedObject.AssociatedType = (ELogType)3;
            var block = new CEventBlock { NumberOfBlock = 4, EventList = new List<CEventBase> { source } };
            var decoder = new CTestDecoder("Root");
            var stream = new MemoryStream();

            // Both calls go through the decoder. The stream is rewound so that reading starts at
            // the record just written.
            decoder.SerializeCompress(stream, block);
            stream.Position = 0;
            var copy = Assert.IsType<CEventBlock>(decoder.DeserializeCompress(stream));

            Assert.Equal(4, copy.NumberOfBlock);
            var copiedEvent = Assert.IsType<CEvent>(Assert.Single(copy.EventList));
            AssertSameEvent(source, copiedEvent);
            Assert.Equal((ELogType)3, copiedEvent.EventTiming.TimingsDetails["fdt"].TimingDetailLinkedObject.AssociatedType);

            // A cache record of a type that no cache block holds is refused.
            var other = new MemoryStream();
            // An ArrayList is written without error but refused on reading with a
            // SerializationException.
            decoder.SerializeCompress(other, new System.Collections.ArrayList { 1 });
            other.Position = 0;
            Assert.Throws<SerializationException>(() => decoder.DeserializeCompress(other));
        }

        [Fact]
        public void DetailedEventShowsTitleBytesAndTheCrcThatAddCrcAdded()
        {
            var halt = Frames.Frame(ESender.PCD_A, "500057CD");
            halt.ValueNode.Value = "HLTA";
            // AddCrc adds a CRC node to the frame, and ToDetailedEvent reads its CRC line from
            // that node.
            CCRCTools.AddCrc(halt, CCRCTools.ECrcType.CrcTypeA, 0);

            var detailed = halt.ToDetailedEvent();

            // The title joins the direction name and the root node's value. The bytes come out as
            // spaced hex pairs.
            Assert.Equal("PCD_A: HLTA", detailed.Title.Information);
            Assert.Equal("50 00 57 CD", detailed.SelectedBytes);
            Assert.Equal("CRC = 57 CD", detailed.Crc.ToString());
            Assert.False(detailed.Crc.IsError);
        }

        [Fact]
        public void DetailedEventMarksAWrongCrc_AndCutsLongFramesAt25Bytes()
        {
            var wrong = Frames.Frame(ESender.PCD_A, "500057CE");
            CCRCTools.AddCrc(wrong, CCRCTools.ECrcType.CrcTypeA, 0);
            // Sixty 'A' characters give 30 bytes of AA. Only the first 25 are shown, followed by
            // "...", and with no CRC node, Crc is null.
            var longFrame = Frames.Frame(ESender.PICC_A, new string('A', 60));

            var crc = wrong.ToDetailedEvent().Crc;

            Assert.True(crc.IsError);
            // The error text gives the CRC bytes found and the valid CRC, 57 CD.
            Assert.Equal("CRC = 57 CE (Error: CRC False.Valid CRC is 57 CD.)", crc.ToString());
            Assert.Equal(string.Join(" ", new string[25].Select(b => "AA")) + "...", longFrame.ToDetailedEvent().SelectedBytes);
            Assert.Null(longFrame.ToDetailedEvent().Crc);
            Assert.Equal("Error: failed", new DetailedInformation { Information = "failed", IsError = true }.ToString());
        }
    }
}
