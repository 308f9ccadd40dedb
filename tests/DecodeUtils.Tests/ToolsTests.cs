/*
 * Checks the decoding utilities against fixed inputs. It covers the CRC and XOR helpers against
 * catalogue check values and ISO/IEC 14443 figures, byte and hex conversions, display and length
 * checks on frames built with Frames.Frame, AFI decoding, label lookups, ISO 3166 and ISO 4217
 * code lookups, capture configuration flags and CDecoderException. Frame results are read through
 * the event node tree. Its ToString writes each node as '+' followed by its value on its own line,
 * indented by one tab per level, with an empty root value.
 */
using System;
using System.Text;
using DecodeUtils.Enums;
using DecodeUtils.Events;
using DecodeUtils.Tools;
using Xunit;

namespace DecodeUtils.Tests
{
    public class ToolsTests
    {
        /// <summary>
        /// "123456789", whose CRCs are the check values of the CRC catalogue.
        /// </summary>
        private const string CheckData = "313233343536373839";

        [Fact]
        public void CrcOfTypesABAndFMatchTheStandards()
        {
            // ISO/IEC 14443-3 annex B: CRC_A of 00 00 is A0 1E, sent low byte first.
            Assert.Equal("A0 1E", CCRCTools.ComputeCrc(CCRCTools.ECrcType.CrcTypeA, "0000", " "));
            // With no separator argument the two CRC bytes come back as four hex digits with
            // nothing between them.
            Assert.Equal("05BF", CCRCTools.ComputeCrc(CCRCTools.ECrcType.CrcTypeA, CheckData));
            Assert.Equal("6E90", CCRCTools.ComputeCrc(CCRCTools.ECrcType.CrcTypeB, CheckData));
            // FeliCa sends the high byte first.
            Assert.Equal("31C3", CCRCTools.ComputeCrc(CCRCTools.ECrcType.CrcTypeF, CheckData));
            // The integer overload takes a byte array and a length; its result for 50 00 is the
            // same CRC that the AddCrc test expects after those two bytes.
            Assert.Equal("57-CD", CCRCTools.ComputeCrc(1, new byte[] { 0x50, 0x00 }, 2, "-"));
            // Each byte is the bitwise complement of the plain CRC: A0 becomes 5F and 1E becomes
            // E1.
            Assert.Equal("5F E1", CCRCTools.ComputeCrcInverted(CCRCTools.ECrcType.CrcTypeA, "0000", " "));
            // Odd-length hex and empty hex are both rejected with an Exception here.
            Assert.Throws<Exception>(() => CCRCTools.ComputeCrc(CCRCTools.ECrcType.CrcTypeA, "500"));
            Assert.Throws<Exception>(() => CCRCTools.ComputeCrc(CCRCTools.ECrcType.CrcTypeA, ""));
        }

        [Fact]
        public void AddCrcMarksTheCrcOkNotOkOrIncomplete()
        {
            // The good and bad frames differ only in the last CRC byte, CD against CE.
            var good = Frames.Frame(ESender.PCD_A, "500057CD");
            var bad = Frames.Frame(ESender.PCD_A, "500057CE");
            var cut = Frames.Frame(ESender.PCD_B, "0500");

            // With the last argument 0, the CRC of 50 00 is checked against the trailing 57 CD.
            Assert.True(CCRCTools.AddCrc(good, CCRCTools.ECrcType.CrcTypeA, 0));
            Assert.False(CCRCTools.AddCrc(bad, CCRCTools.ECrcType.CrcTypeA, 0));
            // With the last argument 1, the cut frame 05 00 has only the byte 00 under its CRC
            // node, fewer than two bytes, so the node is labelled Incomplete and the call returns
            // false.
            Assert.False(CCRCTools.AddCrc(cut, CCRCTools.ECrcType.CrcTypeB, 1));

            // The root has an empty value; the CRC node is its first child and lists the two
            // checked bytes.
            Assert.Equal("+\n\t+CRC A: OK\n\t\t+57\n\t\t+CD\n", good.ToString());
            var badCrc = bad.ValueNode.Nodes[0];
            Assert.Equal("CRC A: NOT OK", badCrc.Value);
            Assert.Equal(CEventNodeStatus.CRC_ERROR, badCrc.EventNodeStatus.StatusName);
            // A failing CRC keeps the expected value in the status description, so a reader can
            // compare it with the received bytes.
            Assert.EndsWith("Valid CRC is 57 CD.", badCrc.EventNodeStatus.StatusDescription);
            Assert.Equal("+\n\t+CRC B: (Incomplete)\n\t\t+00\n", cut.ToString());
            Assert.Equal(EErrorCode.InvalidCRC, cut.Status);
            // An incomplete CRC still sets the frame status to InvalidCRC and still gives the
            // detailed event a Crc.
            Assert.NotNull(cut.ToDetailedEvent().Crc);
        }

        [Fact]
        public void XorAndBitwiseCrcsMatchTheStandards()
        {
            var data = Encoding.ASCII.GetBytes("123456789");

            // The hex overload returns hex text: 01 XOR 02 gives 03.
            Assert.Equal("03", CCRCTools.ComputeXor("0102"));
            // The offset and length pick 03 and 04 and skip FF, so 03 XOR 04 gives 07.
            Assert.Equal(0x07, CCRCTools.ComputeXor(new byte[] { 0xFF, 0x03, 0x04 }, 1, 2));
            Assert.Equal(0, CCRCTools.ComputeXor(new byte[0]));
            // A range of 2 bytes from offset 0 in a one-byte array runs past the end and throws
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => CCRCTools.ComputeXor(new byte[] { 1 }, 0, 2));
            // CRC-16/XMODEM check value.
            Assert.Equal(0x31C3, CCRCTools.ComputeCRC16(data, 0x1021, 0, false, false));
            // CRC-16/USB check value B4C8 is the register reflected and inverted: ECD2.
            Assert.Equal(0xECD2, CCRCTools.ComputeCRC16_USB20(data, 0x8005, 0xFFFF, false, true));
            // CRC-5/USB check value 19 is the top five bits 01100 reflected and inverted.
            Assert.Equal(0x6000, CCRCTools.ComputeCRC5_USB20(data, 0x05 << 11, 0x1F << 11, false, true));
        }

        [Fact]
        public void ByteToolsReadBitsNibblesAndHex()
        {
            Assert.Equal(0x80, CByteTools.Reverse(0x01));
            // Bits are numbered from the least significant, so bit 2 of 0x04 is 1; asking for bit
            // 8 of a byte gives 0.
            Assert.Equal(1, CByteTools.getBit(0x04, 2));
            Assert.Equal(0, CByteTools.getBit(0xFF, 8));
            // 0xB4 is 1011 0100; bits 4, 3 and 2 are 1, 0 and 1, which gives 5.
            Assert.Equal(5, CByteTools.getBits(0xB4, 2, 3));
            // A field of three bits starting at bit 6 would reach bit 8, and the result is 0
            // rather than the two set bits 6 and 7.
            Assert.Equal(0, CByteTools.getBits(0xFF, 6, 3));
            Assert.Equal(0x0A, CByteTools.getMsbNibble(0xA5));
            Assert.Equal(0x05, CByteTools.getLsbNibble(0xA5));
            // Lowercase hex digits are accepted.
            Assert.Equal(new byte[] { 0x01, 0xAB }, CByteTools.ConvertHexStringToBytes("01ab"));
            // The trailing odd digit C is dropped without an error, unlike the CRC helpers above,
            // which reject odd-length text.
            Assert.Equal(new byte[] { 0xAB }, CByteTools.ConvertHexStringToBytes("ABC"));
            Assert.Equal("ConvertHexStringToBytes: conversion error", Assert.Throws<Exception>(() => CByteTools.ConvertHexStringToBytes("0G")).Message);
            Assert.Throws<Exception>(() => CByteTools.ConvertHexStringToBytes(""));
            Assert.Equal("01 AB", CByteTools.ConvertBytesToHexStringWithSpaces(new byte[] { 0x01, 0xAB }));
            Assert.Equal("01AB", CByteTools.ConvertBytesToHexString(new byte[] { 0x01, 0xAB }));
            // A null array gives an empty string rather than an exception.
            Assert.Equal(string.Empty, CByteTools.ConvertBytesToHexString(null, ":"));
            // The width pads the binary text with leading zeros to 8 digits.
            Assert.Equal("00000101", CByteTools.ToBitString((byte)5, 8));
        }

        [Fact]
        public void FrameToolsDisplayBytesOfARange()
        {
            var frame = Frames.Frame(ESender.PICC_A, "04AB12CD");

            var all = CFrameTools.DisplayBytes(frame);
            // The arguments 2 and 1 select the bytes at indices 1 and 2, which are AB and 12.
            var swapped = CFrameTools.DisplayBytes(frame, 2, 1);
            // The named node keeps its label and receives the bytes from index 2 to the end.
            var fromTwo = CFrameTools.DisplayBytes(frame, new CEventNode("UID"), 2);
            var given = CFrameTools.DisplayBytes(frame, new CEventNode("Data"), new byte[] { 0x01, 0x02 });

            Assert.Equal("+4 bytes\n\t+04\n\t+AB\n\t+12\n\t+CD\n", all.ToString());
            Assert.Equal("+2 bytes\n\t+AB\n\t+12\n", swapped.ToString());
            Assert.Equal("+UID\n\t+12\n\t+CD\n", fromTwo.ToString());
            // With explicit bytes the header reads "2 bytes" rather than the given node's name,
            // "Data".
            Assert.Equal("+2 bytes\n\t+01\n\t+02\n", given.ToString());
            // A start of 5 lies past the 4-byte frame, so no node is returned.
            Assert.Null(CFrameTools.DisplayBytes(frame, 5));
            Assert.Null(CFrameTools.DisplayBytes(frame, null, new byte[0]));
        }

        [Fact]
        public void FrameToolsCheckLengthsAndMarkInvalidBytes()
        {
            var shortFrame = Frames.Frame(ESender.PCD_A, "0102");
            var longFrame = Frames.Frame(ESender.PCD_A, "00010203040506070809");

            // The two-byte frame is shorter than the 3 bytes expected, so its status becomes
            // FrameNotComplete.
            CFrameTools.verifyLength(shortFrame, 3);
            // For the 10-byte frame the call with 7 and 2 marks it LengthInvalid and adds an
            // Invalid Bytes node holding indices 5 to 7 (05 06 07), leaving 08 09 out.
            CFrameTools.verifyLength(longFrame, 7, 2);

            Assert.Equal(EErrorCode.FrameNotComplete, shortFrame.Status);
            Assert.Equal(EErrorCode.LengthInvalid, longFrame.Status);
            var invalid = longFrame.ValueNode.Nodes[0];
            Assert.Equal("+Invalid Bytes\n\t+05\n\t+06\n\t+07\n", invalid.ToString());
            Assert.Equal(CEventNodeStatus.FRAME_TOO_LONG, invalid.EventNodeStatus.StatusName);
            // From index 0 both bytes of the short frame are listed; from index 2, its length,
            // nothing remains and null is returned.
            Assert.Equal(2, CFrameTools.InvalidBytes(shortFrame, 0).Nodes.Count);
            Assert.Null(CFrameTools.InvalidBytes(shortFrame, 2));

            // The short frame's value node already has one child before these calls, so the
            // default error lands at index 1 and the named one at index 2.
            CFrameTools.AddErrorCEventNodeToValueNode(shortFrame.ValueNode);
            CFrameTools.AddErrorCEventNodeToValueNode(shortFrame.ValueNode, "MY_ERROR", "Mine");
            Assert.Equal("Unknown Error Status", shortFrame.ValueNode.Nodes[1].Value);
            Assert.Equal("MY_ERROR", shortFrame.ValueNode.Nodes[2].EventNodeStatus.StatusName);
        }

        [Fact]
        public void FrameToolsByteChecks()
        {
            // The bit makes the total count of ones odd: 0x03 has two ones, so the bit is 1; 0x07
            // has three, so it is 0.
            Assert.Equal(1, CFrameTools.GetParityBit(0x03));
            Assert.Equal(0, CFrameTools.GetParityBit(0x07));
            // Both bounds are inclusive, so 0x10 counts as inside 0x10 to 0x20.
            Assert.True(CFrameTools.isByteBetween(0x10, 0x10, 0x20));
            Assert.False(CFrameTools.isByteBetween(0x21, 0x10, 0x20));
            Assert.True(CFrameTools.isTheSameThatExpected(0x26, 0x26));
            Assert.False(CFrameTools.isTheSameThatExpected(0x26, 0x52));
        }

        /// <summary>
        /// The high nibble selects the family and the low nibble the sub-family: 0x21 is family 2,
        /// sub-family 1, and a low nibble of 0 means all sub-families. An empty error string means
        /// the value is valid, and the node text is set even when an error is returned.
        /// </summary>
        [Theory]
        [InlineData(0x00, "AFI = 00 (All families and sub-families)", "")]
        [InlineData(0x05, "AFI = 05 (Proprietary sub-family 5 only)", "")]
        [InlineData(0x10, "AFI = 10 (Transport - all sub-families)", "")]
        [InlineData(0x21, "AFI = 21 (Financial - sub-family 1 only)", "")]
        [InlineData(0xE1, "AFI = E1 (Machine Readable Travel Documents - e-Passport)", "")]
        [InlineData(0xE2, "AFI = E2 (Machine Readable Travel Documents - e-Visa)", "")]
        [InlineData(0xE3, "AFI = E3 (Machine Readable Travel Documents - RFU)", "AFI least significant byte is invalid for this family")]
        [InlineData(0x91, "AFI = 91 (RFU)", "Invalid Family")]
        public void AfiIsDecodedByFamilyAndSubFamily(byte afi, string text, string error)
        {
            var node = new CEventNode();

            Assert.Equal(error, AfiHelper.DecodeAfi(node, afi));
            Assert.Equal(text, node.Value);
        }

        [Fact]
        public void LabelsOfSendersProtocolsErrorsAndFrameDetails()
        {
            Assert.Equal("PCD_A", ESender.PCD_A.Name());
            Assert.Equal("Secure Element", CSenderLabel.GetSenderName(ESender.HCR_SE));
            // The ICC gets direction index 1 and the IFD gets 0.
            Assert.Equal(1, ESender.ICC.DirectionIndex());
            Assert.Equal(0, ESender.IFD.DirectionIndex());
            Assert.Equal("Type A", TechnologySender.GetTechnologie(ESender.PICC_A));
            // The lookups fall back differently for values outside their tables: technology gives
            // "Unknown", error names give an empty string, and a frame detail with no label also
            // gives an empty string.
            Assert.Equal("Unknown", TechnologySender.GetTechnologie((ESender)200));
            Assert.Equal("ISO 14443", EProtocol.ISO_14443.Name());
            Assert.Equal("FeliCa", CProtocolLabel.GetProtocolName(EProtocol.Felica));
            Assert.Equal("Invalid CRC", CErrorLabel.GetErrorName(EErrorCode.InvalidCRC));
            Assert.Equal(string.Empty, CErrorLabel.GetErrorName((EErrorCode)0x1000));
            Assert.Equal("Lc", CFrameDetails.GetFrameDetailsLabel(EFrameDetails.LC));
            Assert.Equal(string.Empty, CFrameDetails.GetFrameDetailsLabel(EFrameDetails.CLA));
        }

        [Fact]
        public void LabelsOfEventTypesNodeTypesAndStatuses()
        {
            var type = new CEventType();
            // A new event type starts as UNKNOWN, and ChangeType replaces it, so IsType then
            // matches only RESET.
            Assert.True(type.IsType(CEventType.EEventTypeBase.UNKNOWN));
            type.ChangeType(CEventType.EEventTypeBase.RESET);
            Assert.True(type.IsType(CEventType.EEventTypeBase.RESET));
            Assert.Equal("Card mute", CEventType.GetTypeBaseLabel(CEventType.EEventTypeBase.CARD_MUTE));

            var nodeType = new CEventNodeType(CEventNodeType.EEventNodeTypeBase.CRC);
            Assert.True(nodeType.IsType(CEventNodeType.EEventNodeTypeBase.CRC));
            Assert.Equal("Bit Rate", CEventNodeType.GetTypeBaseLabel(CEventNodeType.EEventNodeTypeBase.BitRate));

            var status = new CEventNodeStatus(CEventNodeStatus.ENodeStatusBase.UNKNOWN_COMMAND);
            Assert.True(status.Equals(CEventNodeStatus.UNKNOWN_COMMAND));
            Assert.Equal("Unknown command.", status.StatusDescription);
            Assert.Equal(CEventNodeStatus.FRAME_TOO_LONG_DESC, status.GetBaseDescription(CEventNodeStatus.FRAME_TOO_LONG));
            // An unknown status name gives "Unknown error" from GetBaseDescription. GetErrorLabel
            // gives an empty string for an unknown name but "Unknown" for an out-of-range enum
            // value.
            Assert.Equal("Unknown error", status.GetBaseDescription("OTHER"));
            Assert.Equal("Unknown error", CEventNodeStatus.GetBaseNameString((CEventNodeStatus.ENodeStatusBase)99));
            Assert.Equal("Number of bytes", CEventNodeStatus.GetErrorLabel(CEventNodeStatus.FRAME_NOT_COMPLETE));
            Assert.Equal(string.Empty, CEventNodeStatus.GetErrorLabel("OTHER"));
            Assert.Equal("Unknown", CEventNodeStatus.GetErrorLabel((CEventNodeStatus.ENodeStatusBase)99));
        }

        [Fact]
        public void CountriesAndCurrenciesAreFoundByNumericCode()
        {
            Assert.Equal("US", Iso3166CountryCode.GetCountryFromNumericCode("840").TwoLettersCode);
            // Leading zeros are ignored, so "00250" finds the same country as "250".
            Assert.Equal("France", Iso3166CountryCode.GetCountryFromNumericCode("00250").CountryName);
            Assert.Equal("DEU", Iso3166CountryCode.GetCountryFromNumericCode("276").ThreeLettersCode);
            Assert.Equal("AU", Iso3166CountryCode.GetCountryFromNumericCode("036").TwoLettersCode);
            Assert.Equal("Peru", Iso3166CountryCode.GetCountryFromNumericCode("604").CountryName);
            // Each code in the set must map to both a two-letter and a three-letter uppercase
            // code.
            Assert.All(new[] { "060", "218", "440", "548", "570", "643" }, code => Assert.Matches("^[A-Z]{2}[A-Z]{3}$", Iso3166CountryCode.GetCountryFromNumericCode(code).TwoLettersCode + Iso3166CountryCode.GetCountryFromNumericCode(code).ThreeLettersCode));
            Assert.Null(Iso3166CountryCode.GetCountryFromNumericCode("4"));
            Assert.Null(Iso3166CountryCode.GetCountryFromNumericCode(" "));
            Assert.Equal("EUR", Iso4217CurrencyCode.GetCurrencyFromNumericCode("978").LetterCode);
            Assert.Equal("USD", Iso4217CurrencyCode.GetCurrencyFromNumericCode("0840").LetterCode);
            // Leading zeros are accepted ("0840" finds USD), but a trailing space makes the lookup
            // fail and return null.
            Assert.Null(Iso4217CurrencyCode.GetCurrencyFromNumericCode("978 "));
        }

        [Fact]
        public void CaptureConfigurationFlagsAreReadFromTheFlagByte()
        {
            // Every property is read from the single flag byte, so the expected values hold only
            // for 0x2B and 0x14 under the current bit layout.
            var contact = new CContactConfigurationFlags(new byte[] { 0x2B });
            Assert.Equal(CContactConfigurationFlags.EMode.synchronous, contact.Mode);
            Assert.Equal(CContactConfigurationFlags.EParity.monitored, contact.Parity);
            Assert.Equal(CConfigurationFlags.ESimulation.Simulation, contact.Simulation);
            Assert.Equal(CContactConfigurationFlags.EConvention.inverse, contact.Convention);
            Assert.Equal(CConfigurationFlags.EClockSource.Internal, contact.ClockSource);
            Assert.Equal(CConfigurationFlags.EEventDateUnit.CardClock, contact.EventDateUnit);

            var contactless = new CContactLessConfigurationFlags(new byte[] { 0x14 });
            // The contactless byte gives the opposite simulation, clock-source and date-unit
            // settings to the contact case.
            Assert.Equal(CConfigurationFlags.ESimulation.SpyOnly, contactless.Simulation);
            Assert.Equal(CConfigurationFlags.EClockSource.External, contactless.ClockSource);
            Assert.Equal(CConfigurationFlags.EEventDateUnit.Internal, contactless.EventDateUnit);
        }

        [Fact]
        public void DecoderExceptionKeepsMessageInnerExceptionAndErrorCode()
        {
            var inner = new InvalidOperationException();

            var error = new CDecoderException("empty", inner, CDecoderException.EDecoderError.EMPTY_TRACE);

            Assert.Equal("empty", error.Message);
            Assert.Same(inner, error.InnerException);
            Assert.Equal((int)CDecoderException.EDecoderError.EMPTY_TRACE, error.ErrorCode);
            // Without an error argument the code is 0. Comparing the next line with the cast above
            // shows that EMPTY_TRACE has the value 1.
            Assert.Equal(0, new CDecoderException("unknown").ErrorCode);
            Assert.Equal(1, new CDecoderException("empty", CDecoderException.EDecoderError.EMPTY_TRACE).ErrorCode);
        }
    }
}
