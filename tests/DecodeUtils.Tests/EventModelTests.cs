/*
 * Exercises the event model through its public surface: frames built by the Frames helper are
 * written, read, compared against hex patterns, classified by sender, compared for equality, and
 * given statuses, timings and node trees. Each test builds its own events, so no state passes
 * between them. Node trees are central here. Error texts, timing lists and string dumps all come
 * from children added under an event's ValueNode. The expected dumps put a "+" before each node,
 * one tab per depth level and "\n" after each line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DecodeUtils.Enums;
using DecodeUtils.Events;
using Xunit;

namespace DecodeUtils.Tests
{
    public class EventModelTests
    {
        [Fact]
        public void EventDataIsWrittenGrownAndReadBack_ReadsOutOfRangeThrow()
        {
            // The frame starts as the two bytes 93 70.
            var frame = Frames.Frame(ESender.PCD_A, "9370");

            // Writing at index 2, just past the end, grows the frame by one byte.
            frame.WriteByte(2, 0x88);
            // Writing two bytes at 300 grows the frame to 302 bytes. The bytes between the old end
            // and 300 read back as zero, as index 3 shows below.
            frame.WriteData(300, new byte[] { 0x12, 0x34 }, 2);

            Assert.Equal(302, frame.NBBytes);
            Assert.Equal(0x88, frame.ReadByte(2));
            Assert.Equal(new byte[] { 0x93, 0x70, 0x88, 0x00 }, frame.ReadData(0, 4));
            Assert.Equal(new byte[] { 0x12, 0x34 }, frame.ReadData(300, 2));
            Assert.StartsWith("93708800", frame.GetBytesString());
            // Index 302 equals NBBytes, so it is one past the last byte. ReadData(301, 2) fails
            // for the same reason, because its second byte would be at 302.
            // Assert.Throws<Exception> needs the thrown type to be exactly Exception, not a
            // subclass.
            Assert.Throws<Exception>(() => frame.ReadByte(302));
            Assert.Throws<Exception>(() => frame.ReadData(301, 2));
            Assert.Throws<Exception>(() => frame.WriteData(0, null, 1));
        }

        [Fact]
        public void CompareBytesHonoursMaskStarsAndTheCrc()
        {
            var frame = Frames.Frame(ESender.PCD_A, "0102030405");

            // The mask is applied to both sides before they are compared. Under FFFF00 the third
            // byte counts as 00 on each side, so 03 and FF agree; under FFFFFF they differ and -1
            // comes back.
            Assert.Equal(0, frame.CompareBytes("0102FF", "FFFF00", false));
            Assert.Equal(-1, frame.CompareBytes("0102FF", "FFFFFF", false));
            // Stars at both ends turn the pattern into a search anywhere in the data. The last
            // argument true counts the CRC bytes as part of the data.
            Assert.Equal(0, frame.CompareBytes("*0304*", null, true));
            Assert.Equal(-1, frame.CompareBytes("*0305*", null, true));
            // The search starts again after a partial match.
            Assert.Equal(0, Frames.Frame(ESender.PCD_A, "1193937022").CompareBytes("*9370*", null, true));
            // In AAAABB the match starts at the first AA and fails when the second AA meets BB. It
            // then succeeds from index 1. The mask covers the two pattern bytes, not the stars.
            Assert.Equal(0, Frames.Frame(ESender.PCD_A, "AAAABB").CompareBytes("*AABB*", "FFFF", true));
            // Without the CRC the data is the first three bytes; with it, the whole frame.
            Assert.Equal(0, frame.CompareBytes("010203", null, false));
            // The frame is five bytes long, so with the CRC counted the data is 0102030405, and a
            // three-byte pattern without stars is too short.
            Assert.Equal(-1, frame.CompareBytes("010203", null, true));
            // Without stars the pattern has to be the whole data, no more and no less.
            Assert.Equal(-1, frame.CompareBytes("010203040506", null, true));
        }

        [Fact]
        public void SendersAreCardsOrTerminals()
        {
            // Reader-side senders are terminals and card-side senders are cards. Unknown belongs
            // to neither group.
            Assert.True(CEventBase.IsTerminal(ESender.IFD));
            Assert.True(Frames.Frame(ESender.PCD_A, "26").IsTerminal());
            Assert.False(Frames.Frame(ESender.PCD_A, "26").IsCard());
            Assert.True(CEventBase.IsCard(ESender.ICC));
            Assert.False(CEventBase.IsTerminal(ESender.PICC_A));
            Assert.False(CEventBase.IsCard(ESender.Unknown) || CEventBase.IsTerminal(ESender.Unknown));
        }

        [Fact]
        public void DatesErrorsStatusesAndTimingsOfAnEvent()
        {
            // The expected strings use a space as the thousands separator and are read under
            // invariant culture. Trim drops any padding around the formatted date.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var frame = new CEvent { EventDate = 1234567, DateUnit = CConfigurationFlags.EEventDateUnit.Internal };
            Assert.Equal("1 234 567 ns", frame.EventDateString.Trim());
            frame.DateUnit = CConfigurationFlags.EEventDateUnit.CardClock;
            Assert.Equal("1 234 567 clk", frame.EventDateString.Trim());

            // With no status and no error node the text is empty. A Status code on its own yields
            // its own text.
            Assert.Equal(string.Empty, frame.ErrorString);
            frame.Status = EErrorCode.InvalidCRC;
            Assert.Equal("Invalid CRC", frame.ErrorString);
            // Once a child node carries a CRC error, that node's description replaces the text
            // that came from Status.
            frame.ValueNode.AddChild("CRC").EventNodeStatus = new CEventNodeStatus(CEventNodeStatus.ENodeStatusBase.CRC_ERROR);
            Assert.Equal(CEventNodeStatus.CRC_ERROR_A_DESC, frame.ErrorString);
            Assert.Equal(CEventNodeStatus.CRC_ERROR_A_DESC, frame.GetEventStatusLabel(CEventNodeStatus.CRC_ERROR));
            Assert.Equal(string.Empty, frame.GetEventStatusLabel(CEventNodeStatus.BIT_RATE_ERROR));

            // Without an EventTiming the lookup returns null instead of throwing.
            Assert.Null(frame.FindTiming("FDT"));
            var timing = new CTestTiming();
            // The lookup uses the second argument, "FDT", not the key "fdt".
            var fdt = timing.AddDetail("fdt", "FDT", 0, 10);
            frame.EventTiming = timing;
            Assert.Same(fdt, frame.FindTiming("FDT"));
            Assert.Equal(new[] { fdt }, frame.FindAllTimings("FDT"));
        }

        [Fact]
        public void StatusSearchLooksUnderANodeThatCarriesAnotherStatus()
        {
            // The bytes 57 CE make the CRC wrong, so AddCrc marks the node it adds with a CRC
            // error. The bit-rate node added first sits at Nodes[0] and the CRC node at Nodes[1].
            var frame = Frames.Frame(ESender.PCD_A, "500057CE");
            CFrameTools.AddErrorCEventNodeToValueNode(frame.ValueNode, CEventNodeStatus.BIT_RATE_ERROR, "Bit rate");
            CCRCTools.AddCrc(frame, CCRCTools.ECrcType.CrcTypeA, 0);
            var crcError = frame.ValueNode.Nodes[1].EventNodeStatus.StatusDescription;

            // The lookup passes over the bit-rate node at index 0 and returns the CRC node's text.
            // Asking for the bit-rate code still reaches the first node.
            Assert.Equal(crcError, frame.GetEventStatusLabel(CEventNodeStatus.CRC_ERROR));
            Assert.Equal(crcError, frame.ValueNode.GetErrorIfExists(CEventNodeStatus.CRC_ERROR));
            Assert.Equal("Bit rate", frame.ValueNode.GetErrorIfExists(CEventNodeStatus.BIT_RATE_ERROR));
        }

        [Fact]
        public void EventsAreEqualByDatesDirectionDecoderAndType_AddTimingNodeListsTheTimings()
        {
            // Byte contents play no part in equality: 26 and 52 at the same date and direction
            // compare equal. A different date, direction or event type alone makes two events
            // differ.
            var frame = Frames.Frame(ESender.PCD_A, "26", 10);
            Assert.Equal(frame, Frames.Frame(ESender.PCD_A, "52", 10));
            Assert.NotEqual(frame, Frames.Frame(ESender.PCD_A, "26", 11));
            Assert.NotEqual(frame, Frames.Frame(ESender.PICC_A, "26", 10));
            Assert.NotEqual(frame, new CEvent(new CEventType(CEventType.EEventTypeBase.RESET)) { Direction = ESender.PCD_A, EventDate = 10 });
            // The copy carries a different Status yet hashes and compares equal, so Status is left
            // out of both. An empty CEventBase must also hash without throwing.
            Assert.Contains(new CEvent(Frames.Frame(ESender.PCD_A, "52", 10)) { Status = EErrorCode.InvalidCRC }, new HashSet<CEventBase> { frame });
            Assert.Null(Record.Exception(() => new CEventBase().GetHashCode()));

            frame.ValueNode.Value = "REQA";
            var timing = new CTestTiming();
            timing.AddDetail("fdt", "FDT", 0, 10).TimingLabel = "FDT = 10 clk";
            timing.AddDetail("late", "Late", 0, 10).TimingStatusDetail = "too late";
            frame.EventTiming = timing;
            // AddTimingNode adds a "Timings" child with one line per detail. The detail that has a
            // status but no label prints as a bare "+".
            frame.AddTimingNode();

            Assert.Equal("+REQA\n\t+Timings\n\t\t+FDT = 10 clk\n\t\t+\n", frame.ToString());
            // With no code given, the status label comes from the timing detail's status text.
            Assert.Equal("too late", frame.GetEventStatusLabel());
        }

        [Fact]
        public void LastBlocksAndBlockDateUnits()
        {
            // The factory result reports IsLastBlock and carries the decoder name and machine
            // identifier; a new block reports false.
            var last = CEventBlock.CreateLastBlock("Root", "M07");
            Assert.True(last.IsLastBlock);
            Assert.Equal("Root", last.DecoderName);
            Assert.Equal("M07", last.MachineIdentifier);
            Assert.False(new CEventBlock().IsLastBlock);

            var block = new CEventBlock();
            // An empty block counts as nanoseconds. With one event, the answer follows that
            // event's DateUnit, which by default is not Internal.
            Assert.True(block.DateUnitIsNs());
            block.EventList.Add(new CEvent());
            Assert.False(block.DateUnitIsNs());
            block.EventList[0].DateUnit = CConfigurationFlags.EEventDateUnit.Internal;
            Assert.True(block.DateUnitIsNs());
        }

        [Fact]
        public void NodeTreesAddUpTheirBytesAndFindTheirNodes()
        {
            var root = new CEventNode("SELECT");
            var header = root.AddChild("Header");
            // The second argument gives the node's byte count.
            header.AddChild("SEL", 1);
            var nvb = header.AddChild("NVB", new CEventNodeType(CEventNodeType.EEventNodeTypeBase.HEXA), 1);
            // The trailing 0 puts First at the head of Header's children with zero bytes, as
            // Nodes[0] and the dump show.
            header.AddChild("First", 0, 0);
            var uid = root.AddChild("UID", new CEventNodeType(CEventNodeType.EEventNodeTypeBase.HISTORICAL_BYTES));
            uid.AddChild("04", 1, 0, new CEventNodeType(CEventNodeType.EEventNodeTypeBase.HEXA));
            var bcc = root.AddChild(new CEventNode("BCC") { NBBytes = 1, EventNodeStatus = new CEventNodeStatus(CEventNodeStatus.ENodeStatusBase.BIT_RATE_ERROR) });

            // A parent without its own count sums its children. Header is SEL 1 + NVB 1 + First 0
            // = 2, UID takes 1 from its child 04, and BCC adds 1, which gives 4.
            Assert.Equal(4, root.NBBytes);
            Assert.Equal(2, header.NBBytes);
            // First byte indexes run in tree order: SEL at 0, NVB at 1, UID at 2, BCC at 3. First
            // has no bytes, so it shifts nothing.
            Assert.Equal(1, nvb.FirstByteIndex);
            Assert.Equal(2, uid.FirstByteIndex);
            Assert.Equal(3, bcc.FirstByteIndex);
            Assert.Equal("First", header.Nodes[0].Value);
            Assert.Equal("+SELECT\n\t+Header\n\t\t+First\n\t\t+SEL\n\t\t+NVB\n\t+UID\n\t\t+04\n\t+BCC\n", root.ToString());
            // FindFirst matches on the node type's description and walks the tree in order, so NVB
            // is found before the HEXA child under UID.
            Assert.Same(nvb, root.FindFirst("Hexa"));
            Assert.Same(uid, root.FindFirst("Historical bytes"));
            Assert.Null(root.FindFirst("CRC"));
            // The root's label comes from the bit-rate status found on the BCC node below it.
            Assert.Equal(CEventNodeStatus.BIT_RATE_ERROR_DESC, root.GetEventStatusLabel());
            Assert.Equal(CEventNodeStatus.BIT_RATE_ERROR_DESC, header.ParentNode.GetErrorIfExists(CEventNodeStatus.BIT_RATE_ERROR));
            Assert.Equal(string.Empty, header.GetErrorIfExists(CEventNodeStatus.CRC_ERROR));

            // Dispose empties the tree: the root's child list becomes null and the child values
            // are cleared.
            root.Dispose();
            Assert.Null(root.Nodes);
            Assert.Null(header.Value);
        }
    }
}
