using System;
using DecodeUtils.Enums;
using DecodeUtils.Events;

namespace DecodeUtils
{
    /// <summary>
    /// Frame Tools
    /// </summary>
    public class CFrameTools
    {
        #region public methods

        /// <summary>
        /// Displays all the bytes of a Tag's event
        /// </summary>
        /// <param name="myEvent">The CEvent that is corresponding to the Tag</param>
        /// <returns>The evenNode associated with the last byte displayed</returns>
        public static CEventNode DisplayBytes(CEvent myEvent)
        {
            return DisplayBytes(myEvent, null, 0, 0);
        }


        public static CEventNode DisplayBytes(CEvent myEvent, CEventNode myEventNode)
        {
            return DisplayBytes(myEvent, myEventNode, 0, 0);
        }


        public static CEventNode DisplayBytes(CEvent myEvent, CEventNode myEventNode, int startOffset)
        {
            return DisplayBytes(myEvent, myEventNode, startOffset, 0);
        }

        public static CEventNode DisplayBytes(CEvent myEvent, int startOffset, int endOffset)
        {
            return DisplayBytes(myEvent, null, startOffset, endOffset);
        }

        public static CEventNode DisplayBytes(CEvent myEvent, int startOffset)
        {
            return DisplayBytes(myEvent, null, startOffset, 0);
        }


        /// <summary>
        /// Displays the bytes between startOffset and endOffset
        /// </summary>
        /// <param name="myEvent">The CEvent that is corresponding to the Tag</param>
        /// <param name="myEventNode">nodes holding the value of the event</param>
        /// <param name="startOffset">start index</param>
        /// <param name="endOffset">end index</param>
        /// <returns>the node containing the byte values</returns>
        public static CEventNode DisplayBytes(CEvent myEvent, CEventNode myEventNode, int startOffset, int endOffset)
        {
            // An endOffset of 0 means "through the last byte". As a result, (0, 0) shows the whole
            // frame rather than just byte 0.
            if (endOffset == 0)
            {
                endOffset = myEvent.NBBytes - 1;
            }

            // The offsets may be given in either order. (5, 2) shows the same bytes as (2, 5).
            if (startOffset > endOffset)
            {
                int tmp = endOffset;
                endOffset = startOffset;
                startOffset = tmp;
            }

            // If either offset is out of range, nothing is added. The given node is returned,
            // which may be null.
            if (startOffset >= myEvent.NBBytes || startOffset < 0 || endOffset < 0 || endOffset >= myEvent.NBBytes)
                return myEventNode;

            if (myEventNode == null)
            {
                // With no node given, an empty container node is created under the event's
                // ValueNode.
                myEventNode = myEvent.ValueNode.AddChild("", 0, 0);
            }

            for (int i = startOffset; i <= endOffset; i++)
            {
                // Each byte becomes its own two-digit uppercase hex child, for example 10 becomes
                // "0A".
                myEventNode.AddChild(myEvent.ValueBytes[i].ToString("X2"), new CEventNodeType(CEventNodeType.EEventNodeTypeBase.HEXA), 1);
            }

            // A label the caller already set is kept. Otherwise the count is written: offsets 2 to
            // 5 give "4 bytes".
            if (String.IsNullOrWhiteSpace(myEventNode.Value))
            {
                myEventNode.Value = (endOffset - startOffset + 1) + " bytes";
            }

            return myEventNode;
        }

        public static CEventNode DisplayBytes(CEvent myEvent, CEventNode myEventNode, byte[] bytes)
        {
            // Nothing is added, and the node is returned unchanged, when there are no bytes or
            // nothing exists to attach them to.
            if (bytes == null || bytes.Length == 0 || (myEventNode == null && myEvent == null))
            {
                return myEventNode;
            }

            if (myEventNode == null)
            {
                myEventNode = myEvent.ValueNode.AddChild("", 0, 0);
            }

            foreach (byte b in bytes)
            {
                myEventNode.AddChild(b.ToString("X2"), new CEventNodeType(CEventNodeType.EEventNodeTypeBase.HEXA), 1);
            }

            // Unlike the offset overload, this one always overwrites the node's label with the
            // byte count.
            myEventNode.Value = bytes.Length + " bytes";
            return myEventNode;
        }

        /// <summary>
        /// Verify each field with their associated length in bytes from the BytesLengthDefinition in XML file.
        /// It compares already the number of bytes of the event with the total length in bytes of all fields.
        /// </summary>
        /// <param name="myEvent">Event containing the decoded data</param>
        /// <param name="expectedLength">total length of all the fields/length in bytes</param>
        public static void verifyLength(CEvent myEvent, int expectedLength)
        {
            verifyLength(myEvent, expectedLength, 0);
        }
        /// <summary>
        /// Compares the number of bytes of the event with the expected length and marks the extra bytes,
        /// excluding the CRC bytes, as invalid.
        /// </summary>
        /// <param name="myEvent">Event containing the decoded data</param>
        /// <param name="expectedLength">total length of all the fields/length in bytes</param>
        /// <param name="nbBytesCRC">number of CRC bytes at the end of the event</param>
        public static void verifyLength(CEvent myEvent, int expectedLength, int nbBytesCRC)
        {
            // A short frame only gets a status. A long frame also gets its extra bytes listed as
            // invalid.
            if (myEvent.NBBytes < expectedLength)
            {
                myEvent.Status = EErrorCode.FrameNotComplete;
            }
            else if (myEvent.NBBytes > expectedLength)
            {
                myEvent.Status = EErrorCode.LengthInvalid;
                // The trailing CRC bytes are left out of the invalid range. For example, NBBytes
                // 10, expected 7 and CRC 2 mark bytes 5 to 7. With CRC 0, an end offset of 0 would
                // be read by InvalidBytes as "to the end".
                if (nbBytesCRC >= 0)
                    CFrameTools.InvalidBytes(myEvent, expectedLength - nbBytesCRC, myEvent.NBBytes - nbBytesCRC - 1);
            }
        }

        /// <summary>
        /// Takes all the bytes that have not been decoded (from startOffset) and displays them 
        /// If nothing has been decoded, use 0 as startOffset
        /// </summary>
        /// <param name="myEvent">Event that contains field values and statuses</param>
        /// <param name="startOffset">Offset of the first byte not decoded, if nothing has been decoded use 0</param> 
        public static CEventNode InvalidBytes(CEvent myEvent, int startOffset)
        {
            return InvalidBytes(myEvent, startOffset, 0);
        }

        /// <summary>
        /// Takes all the bytes that have not been decoded or don't have been taken into account
        /// If nothing has been decoded, use 0 as startOffset
        /// </summary>
        /// <param name="myEvent">Event that contains field values and statuses </param>
        /// <param name="startOffset">Offset of the first byte not decoded, if nothing has been decoded use 0</param>
        /// <param name="endOffset">Offset of the end of the bytes to keep</param> 
        public static CEventNode InvalidBytes(CEvent myEvent, int startOffset, int endOffset)
        {
            // The range check runs before 0 is swapped for the last index, so an endOffset of 0
            // always passes. Out-of-range offsets return null and add nothing.
            if (startOffset >= myEvent.NBBytes || startOffset < 0 || endOffset < 0 || endOffset >= myEvent.NBBytes)
                return null;
            if (endOffset == 0)
                endOffset = myEvent.NBBytes - 1;
            if (startOffset > endOffset)
            {
                var tmp = endOffset;
                endOffset = startOffset;
                startOffset = tmp;
            }
            // The "Invalid Bytes" node is added under ValueNode and flagged FRAME_TOO_LONG.
            var valueNode = myEvent.ValueNode.AddChild("Invalid Bytes", 0);
            for (var index = startOffset; index <= endOffset; ++index)
                valueNode.AddChild(myEvent.ValueBytes[index].ToString("X2"), new CEventNodeType(CEventNodeType.EEventNodeTypeBase.HEXA), 1);
            valueNode.EventNodeStatus = new CEventNodeStatus(CEventNodeStatus.ENodeStatusBase.FRAME_TOO_LONG);
            return valueNode;
        }


        /// <summary>
        /// Gets the parity bit of a byte
        /// </summary>
        /// <param name="oneByte">The byte that has to be changed in parity</param>
        /// <returns>the parity bit : 0 or 1</returns>
        public static int GetParityBit(byte oneByte)
        {
            // This counts the set bits. The returned bit makes the total odd: 0x03 has two set
            // bits and gives 1, while 0x07 has three and gives 0.
            int count = 0;

            for (; oneByte > 0; oneByte >>= 1)
            {
                count += oneByte & 1;
            }

            if (count % 2 != 0)
            {
                return 0;
            }

            return 1;
        }


        /// <summary>
        /// Verifies that the byte is between the defined bounds
        /// </summary>
        /// <param name="byteToTest">the byte to check</param>
        /// <param name="lowerPart">the lower bound</param>
        /// <param name="greaterPart">the greater bound</param>
        /// <returns>true if the byte is between the two bounds, false else</returns>
        public static bool isByteBetween(byte byteToTest, int lowerPart, int greaterPart)
        {

            // Both bounds are inclusive.
            if ((byteToTest >= lowerPart) && (byteToTest <= greaterPart))
                return true;

            return false;
        }

        /// <summary>
        /// Verifies that the byte is equal to the one expected
        /// </summary>
        /// <param name="byteToTest">a Byte value</param>
        /// <param name="toCompareTo">a Integer value that Byte value has to be equal to</param>
        /// <returns>true if the Byte value is the same as Integer value, false else</returns>
        public static bool isTheSameThatExpected(byte byteToTest, int toCompareTo)
        {

            if (byteToTest == toCompareTo)
                return true;

            return false;
        }

        /// <summary>
        /// A missing status becomes a generic "Unknown Error". A null node is ignored without an
        /// exception.
        /// </summary>
        public static void AddErrorCEventNodeToValueNode(CEventNode valueNode, CEventNodeStatus eventNodeStatus = null)
        {
            if (eventNodeStatus == null)
                eventNodeStatus = new CEventNodeStatus("Unknown Error", "Unknown Error Status");
            if (valueNode == null)
            {
                return;
            }
            var eventNode = new CEventNode(eventNodeStatus.StatusDescription)
            {
                EventNodeStatus = eventNodeStatus
            };
            valueNode.AddChild(eventNode);
        }

        public static void AddErrorCEventNodeToValueNode(CEventNode valueNode, string statusName, string statusDescription)
        {
            AddErrorCEventNodeToValueNode(valueNode, new CEventNodeStatus(statusName, statusDescription));
        }
        #endregion
    }
}
