using System;
using System.Linq;

using DecodeUtils.Events;
using DecodeUtils.Enums;

namespace DecodeUtils
{
    public class CCRCTools
    {
        public enum ECrcType
        {
            CrcTypeA = 1,
            CrcTypeB = 2,
            CrcTypeF = 3
        }

        /// <summary>
        /// Every CRC type here is two bytes long and sits at the end of the event data.
        /// </summary>
        public const int NbBytesCrc = 2;

        /// <summary>
        /// Compute the CRC of a string
        /// </summary>
        /// <param name="bytesStr">Hexadecimal string</param>
        /// <returns>CRC value in string</returns>
        public static string ComputeXor(string bytesStr)
        {
            var bytes = CByteTools.ConvertHexStringToBytes(bytesStr);

            return ComputeXor(bytes, 0, bytes.Length).ToString("X2");
        }

        /// <summary>
        /// Compute the Xor of a byte set
        /// </summary>
        /// <param name="bytes">data</param>
        /// <returns>CRC</returns>
        public static byte ComputeXor(byte[] bytes)
        {
            return ComputeXor(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Compute the Xor of part of a byte set
        /// </summary>
        /// <param name="bytes">bytes</param>
        /// <param name="startIndex">start index</param>
        /// <param name="count">number of bytes from start index to XOR</param>
        /// <returns>XOR'ed bytes</returns>
        public static byte ComputeXor(byte[] bytes, int startIndex, int count)
        {
            // Null or empty input gives 0, the XOR identity, before any range check.
            if (bytes == null || bytes.Length == 0)
            {
                return 0;
            }

            // Only an overrun past the end is checked. A negative startIndex would still fail when
            // the array is indexed.
            if (startIndex + count > bytes.Length)
            {
                throw new ArgumentException("Unable to calculate XOR: startIndex + length > bytes.Length.");
            }

            byte xorResult = 0;

            for (int i = startIndex; i < startIndex + count; i++)
            {
                xorResult ^= bytes[i];
            }

            return xorResult;
        }

        /// <summary>
        /// Bitwise CRC held in a 32-bit register. The data shifts through the tail byte into the
        /// middle 16 bits, and a 1 bit shifted out into the head triggers the polynomial XOR.
        /// </summary>
        public static ushort ComputeCRC16(byte[] data, uint crcPolynomial, uint remainderStartValue, bool invertBytes, bool invertBits)
        {
            if (invertBytes)
            {
                data = data.Reverse().ToArray();
            }

            var crc16 = new CCRC16();
            crc16.SetRemainder((ushort)remainderStartValue);

            for (int i = 0; i < data.Length; i++)
            {
                crc16 = OneByteCRC16(crc16, data[i], crcPolynomial, invertBits);
            }

            // Two zero bytes are fed in to flush the 16 remainder bits through the register. This
            // is the augmented form of the CRC, so the result is the full remainder.
            crc16 = OneByteCRC16(crc16, 0, crcPolynomial, false);
            crc16 = OneByteCRC16(crc16, 0, crcPolynomial, false);

            return crc16.Remainder();
        }

        private static CCRC16 OneByteCRC16(CCRC16 crc16, byte theByte, uint crcPolynomial, bool invertBits)
        {
            if (invertBits)
            {
                theByte = CByteTools.Reverse(theByte);
            }

            var nbBitsInByte = 8;

            crc16.SetTail(theByte);

            do
            {
                // The head byte is never cleared, so old bits stay above the tested bit. The test
                // uses only bit 0 of the head, the bit just shifted out of the remainder.
                crc16.Value = crc16.Value << 1;

                if ((crc16.Head() & 0x01) == 1)
                {
                    // Subtraction of the polynomial string
                    crc16.SetRemainder((ushort)(crc16.Remainder() ^ (ushort)crcPolynomial));
                }

                nbBitsInByte--;
            }
            while (nbBitsInByte > 0);

            return crc16;
        }

        /// <summary>
        /// Compute USB 2.0 CRC16
        /// It has been modified to take its parameters instead of 
        /// being hardcoded.
        /// </summary>
        /// <param name="data"> Array of bytes </param>
        /// <param name="crcPolynomial"> </param>
        /// <param name="remainderStartValue"> </param>
        /// <param name="invertBytes"> Attribute to invert each bytes </param>
        /// <param name="invertBits"> Attribute to specify byte bit sens </param>
        /// <returns> </returns>
        public static ushort ComputeCRC16_USB20(byte[] data, uint crcPolynomial, uint remainderStartValue, bool invertBytes, bool invertBits)
        {
            if (invertBytes)
            {
                data = data.Reverse().ToArray();
            }

            var crc16 = new CCRC16();
            crc16.SetRemainder((ushort)remainderStartValue);

            for (int i = 0; i < data.Length; i++)
            {
                crc16 = OneByteCRC16_USB20(crc16, data[i], crcPolynomial, invertBits);
            }

            return crc16.Remainder();
        }

        /// <summary>
        /// Compute USB 2.0 CRC16 for a single byte
        /// </summary>
        /// <param name="crc16"> </param>
        /// <param name="theByte"> </param>
        /// <param name="crcPolynomial"> </param>
        /// <param name="invertBits"> </param>
        /// <returns> </returns>
        private static CCRC16 OneByteCRC16_USB20(CCRC16 crc16, byte theByte, uint crcPolynomial, bool invertBits)
        {
            if (invertBits)
            {
                theByte = CByteTools.Reverse(theByte);
            }

            byte bitMask = 0x80;
            for (int i = 7; i >= 0; i--)
            {
                crc16.Value = crc16.Value << 1;
                ushort crcValueHead = crc16.Head();
                ushort inBit_15 = (ushort)(crcValueHead & 0x01);
                ushort inBit_7 = (ushort)((theByte & bitMask) >> i);
                ushort inBit = (ushort)(inBit_7 ^ inBit_15);
                if (inBit == 1)
                {
                    ushort crc16remainder = crc16.Remainder();
                    crc16.SetRemainder((ushort)(crc16remainder ^ crcPolynomial));
                }

                bitMask = (byte)(bitMask >> 1);
            }

            return crc16;
        }

        /// <summary>
        /// Compute USB 2.0 CRC5.
        /// </summary>
        /// <param name="data">Array of bytes.</param>
        /// <param name="crcPolynomial">CRC polynomial.</param>
        /// <param name="remainderStartValue">CRC start value.</param>
        /// <param name="invertBytes">Attribute to invert each bytes.</param>
        /// <param name="invertBits">Attribute to specify byte bit sens.</param>
        /// <returns></returns>
        public static ushort ComputeCRC5_USB20(byte[] data, uint crcPolynomial, uint remainderStartValue, bool invertBytes, bool invertBits)
        {
            if (invertBytes)
            {
                data = data.Reverse().ToArray();
            }

            var crc16 = new CCRC16();
            crc16.SetRemainder((ushort)remainderStartValue);

            for (int i = 0; i < data.Length; i++)
            {
                crc16 = OneByteCRC16_USB20(crc16, data[i], crcPolynomial, invertBits);
            }

            return crc16.Remainder();
        }

        /// <summary>
        /// Calculate the crc and add it in the event node (used in this class)
        /// </summary>
        /// <param name="myEvent"> Event </param>
        /// <param name="crcType"> CRC type TYPE_A , B or F </param>
        /// <param name="nbBytesAlreadyRead">Number of bytes already read</param>
        /// <returns> The crc status value is true if a crc is calculate </returns>
        public static bool AddCrc(CEvent myEvent, ECrcType crcType, int nbBytesAlreadyRead)
        {
            return AddCrc(myEvent, crcType, 0, nbBytesAlreadyRead);
        }


        /// <summary>
        /// Calculate the crc and add it in the event node (used in this class)
        /// </summary>
        /// <param name="myEvent"> Event </param>
        /// <param name="crcType"> CRC type TYPE_A , B or F </param>
        /// <param name="nbBytesAlreadyRead">Nb bytes already read.</param>
        /// <returns> The crc status value is true if a crc is calculate </returns>
        public static bool AddCrc(CEvent myEvent, ECrcType crcType, int startCrc, int nbBytesAlreadyRead)
        {
            CEventNode crcNode;
            var title = "CRC ";
            var status = true;
            switch (crcType)
            {
                case ECrcType.CrcTypeA:
                    title += "A";
                    break;
                case ECrcType.CrcTypeB:
                    title += "B";
                    break;
                case ECrcType.CrcTypeF: title += "F";
                    break;
            }

            // Event data is too short to include the CRC - there's missing data
            if (myEvent.NBBytes - nbBytesAlreadyRead < NbBytesCrc)
            {
                // Create a pseudo-node for the CRC
                crcNode = myEvent.ValueNode.AddChild(title + ": (Incomplete)", new CEventNodeType(CEventNodeType.EEventNodeTypeBase.CRC), 0);

                myEvent.Status = EErrorCode.InvalidCRC;

                // The CRC starts in the middle of a byte - this byte appears as the last byte of the event
                if (myEvent.NBBytes - nbBytesAlreadyRead == 1)
                {
                    // Combine with second half byte, so we can display a byte on the last node
                    var firstCrcByte = myEvent.ValueBytes[myEvent.NBBytes - 1];

                    var hexStr = string.Format("{0:X2}", firstCrcByte);

                    crcNode.AddChild(hexStr, new CEventNodeType(CEventNodeType.EEventNodeTypeBase.HEXA), 1);
                }

                status = false;
            }
            else
            {
                // Get data part for CRC computation
                var nbDataBytes = myEvent.NBBytes - NbBytesCrc - startCrc;
                
                // When the data slice is empty or negative, no node is added and the method still
                // returns true.
                if (nbDataBytes > 0)
                {
                    var data = new byte[nbDataBytes];
                    Buffer.BlockCopy(myEvent.ValueBytes, startCrc, data, 0, nbDataBytes);

                    // Get CRC from event
                    var crcFirstByte = string.Format("{0:X2}", myEvent.ValueBytes[myEvent.NBBytes - NbBytesCrc]);
                    var crcSecondByte = string.Format("{0:X2}", myEvent.ValueBytes[myEvent.NBBytes - 1]);

                    // Compute valid CRC with data
                    var computedCrc = ComputeCrc((int)crcType, data, data.Length, " ");

                    // The comparison is made on hex text with a space, so the computed CRC must
                    // use the same " " gap and upper-case format.
                    if ((crcFirstByte + " " + crcSecondByte).Equals(computedCrc))
                    {
                        crcNode = myEvent.ValueNode.AddChild(title + ": OK", new CEventNodeType(CEventNodeType.EEventNodeTypeBase.CRC), 0);
                        crcNode.AddChild(crcFirstByte, new CEventNodeType(CEventNodeType.EEventNodeTypeBase.HEXA), 1);
                        crcNode.AddChild(crcSecondByte, new CEventNodeType(CEventNodeType.EEventNodeTypeBase.HEXA), 1);
                    }
                    else
                    {
                        crcNode = myEvent.ValueNode.AddChild(title + ": NOT OK", new CEventNodeType(CEventNodeType.EEventNodeTypeBase.CRC), 0);
                        crcNode.AddChild(crcFirstByte, new CEventNodeType(CEventNodeType.EEventNodeTypeBase.HEXA), 1);
                        crcNode.AddChild(crcSecondByte, new CEventNodeType(CEventNodeType.EEventNodeTypeBase.HEXA), 1);
                        crcNode.EventNodeStatus = new CEventNodeStatus(CEventNodeStatus.ENodeStatusBase.CRC_ERROR);
                        crcNode.EventNodeStatus.StatusDescription +=
                            $"Valid CRC is {computedCrc}.";
                        status = false;
                    }
                }
            }
            
            return status;
        }

        /// <summary>
        /// Only an even number of hex digits is accepted, because ConvertHexStringToBytes would
        /// drop an odd last digit.
        /// </summary>
        public static string ComputeCrc(ECrcType crcType, string data, string gap = "")
        {
            if (string.IsNullOrWhiteSpace(data) || (data.Length % 2) != 0)
            {
                throw new Exception("Unable to calculate CRC: number of digits must be even and more than 0.");
            }

            var dataBytes = CByteTools.ConvertHexStringToBytes(data);

            return ComputeCrc((int) crcType, dataBytes, dataBytes.Length, gap);
        }

        public static string ComputeCrcInverted(ECrcType crcType, string data, string gap = "")
        {
            var crc = ComputeCrc(crcType, data, "");
            var crcBytes = CByteTools.ConvertHexStringToBytes(crc);

            var firstByte = (byte)~crcBytes[0];
            var secondByte = (byte)~crcBytes[1];

            return firstByte.ToString("X2") + gap + secondByte.ToString("X2");
        }

        /// <summary>
        /// Compute the CRC an add it after the event data
        /// </summary>
        /// <param name="crcType">CRC Type</param>
        /// <param name="data">Data, value of the event</param>
        /// <param name="length">Length to compute</param>
        /// <param name="gap">Gap between data, space by default.</param>
        /// <returns></returns>
        public static string ComputeCrc(int crcType, byte[] data, int length, string gap = " ")
        {
            ushort crc;

            byte firstByteCrc = 0;
            byte secondByteCrc = 0;
            var index = 0;

            switch (crcType)
            {
                case (int)ECrcType.CrcTypeA:
                    crc = 0x6363;
                    // Start value for ISO/IEC 14443/A and 15693
                    break;

                case (int)ECrcType.CrcTypeB:
                    crc = 0xFFFF;
                    // Start value for ISO/IEC 14443/B
                    break;

                case (int)ECrcType.CrcTypeF:
                    crc = 0x0000;
                    // Start value for JIS (Japanese IC Card or FeliCa) X 6319-4 This preset value and 16  bits default polynomial UPDCRC are part of the standard JIS: 6.3.2 C2 error detection code
                    break;

                default:
                    return "";
            }

            if (length > 0)
            {
                // Types A and B use the byte-wise reflected CRC and send the low byte first. Type
                // B also inverts the final value.
                if (crcType == (int)ECrcType.CrcTypeA || crcType == (int)ECrcType.CrcTypeB)
                {
                    byte chBlock;

                    // Loop to next byte
                    do
                    {
                        // Next byte
                        chBlock = data[index];

                        crc = UpdateCrc(chBlock, crc);

                        index++;
                    }
                    // Do the crc until no bytes
                    while (--length > 0);

                    if (crcType == (int)ECrcType.CrcTypeB)
                    {
                        crc = (ushort)~crc;
                    }

                    firstByteCrc = (byte)(crc & 0xFF);
                    secondByteCrc = (byte)((crc >> 8) & 0xFF);

                    return firstByteCrc.ToString("X2") + gap + secondByteCrc.ToString("X2");
                }

                // FeliCa uses an MSB-first CRC with the high byte sent first, so the byte order is
                // the reverse of types A and B.
                crc = (ushort)CrcSlow(data, length);

                // Bit ordering for FeliCa
                secondByteCrc = (byte)((crc >> 0) & 0xFF);
                firstByteCrc = (byte)((crc >> 8) & 0xFF);
            }

            return firstByteCrc.ToString("X2") + gap + secondByteCrc.ToString("X2");
        }

       
        // Update the CRC with a block
        private static ushort UpdateCrc(byte ch, ushort crc)
        {
            // Reflected CCITT update done a byte at a time. The l_ch shifts apply the polynomial
            // 0x8408 without a bit loop.
            int l_ch = ch & 0xFFFF;

            l_ch = l_ch ^ (crc & 0xFF);

            l_ch = (l_ch ^ (l_ch << 4)) & 0xFF;

            crc = (ushort)((crc >> 8)
                           ^ (l_ch << 8)
                           ^ (l_ch << 3)
                           ^ (l_ch >> 4));

            return crc;
        }

        /// Calculate the crc using tje FeliCA crc type.
        private static int CrcSlow(byte[] data, int nBytes)
        {
            int crc = 0;

            for (var n = 0; n < nBytes; n++)
            {
                // The int crc grows past 16 bits as it shifts. Only the low 16 bits count, and the
                // ushort cast in ComputeCrc removes the rest.
                crc ^= data[n] << 8;

                for (byte i = 8; i > 0; i--)
                {
                    int tmp = crc & 0x8000;

                    if (tmp == 0x8000)
                    {
                        // Polynom = $1021 -> x**16+x**12+x**5+1
                        crc = (crc << 1) ^ 0x1021;
                    }
                    else
                    {
                        crc = crc << 1;
                    }
                }
            }

            return crc;
        }

        /// <summary>
        /// Type to keep a 16 bits crc in an uint with some useful methods.
        /// uint is use instead of ushort to avoid silly data lost when there
        /// is a bit shift.
        /// </summary>
        public class CCRC16
        {
            public uint Value;

            /// <summary>
            /// Default constructor, set the value to 0
            /// </summary>
            public CCRC16()
            {
                Value = 0;
            }

            /// <summary>
            /// Getter for the leftest bits, in byte
            /// </summary>
            /// <returns></returns>
            public byte Head()
            {
                return (byte)((Value & 0xFF000000) >> 24);
            }

            /// <summary>
            /// Getter for the bits in the middle, in ushort
            /// </summary>
            /// <returns></returns>
            public ushort Remainder()
            {
                return (ushort)((Value & 0x00FFFF00) >> 8);
            }

            /// <summary>
            /// Getter for the rightest bits, in byte.
            /// </summary>
            /// <returns></returns>
            public byte Tail()
            {
                return (byte)(Value & 0x000000FF);
            }

            /// <summary>
            /// Encapsulate the setter for the Head section (leftest 8 bits)
            /// </summary>
            /// <param name="head"></param>
            public void SetHead(byte head)
            {
                Value &= 0x00FFFFFF;

                var uHead = (uint)head;
                uHead <<= 24;

                Value = uHead | Value;
            }

            /// <summary>
            /// Encapsulate the setter for the Remainder section (middle 16 bits)
            /// </summary>
            /// <param name="remainder"></param>
            public void SetRemainder(ushort remainder)
            {
                Value &= 0xFF0000FF;

                var uRemainder = (uint)remainder;

                uRemainder <<= 8;

                Value = uRemainder | Value;
            }

            /// <summary>
            /// Encapsulate the setter for the Tail section (rightest 8 bits)
            /// </summary>
            /// <param name="tail"></param>
            public void SetTail(byte tail)
            {
                Value &= 0xFFFFFF00;

                uint uTail = tail;

                Value = uTail | Value;
            }
        }
    }
}
