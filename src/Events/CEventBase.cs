using System;
using System.Collections.Generic;
using DecodeUtils.Enums;
using DecodeUtils.Events.MPMLite;
using MPModel.Tools.ExtensionMethods;
using System.Xml.Serialization;
using DecodeUtils.XML;

namespace DecodeUtils.Events
{
    /// <summary>
    /// The frame is held in ValueBytes, but only its first NBBytes bytes are data. The buffer
    /// capacity is usually larger, 256 by default.
    /// </summary>
    [Serializable]
    public class CEventBase
    {
        /// <summary>
        /// CopyBytes keeps the current buffer for frames up to this size, and ClearBytes
        /// reallocates to it.
        /// </summary>
        protected const int DefaultMaxFrameSize = 256;
        private bool _alreadyDisposed;

        /// <summary>
        /// The Trigger value of the event.
        /// if this value is true, then the event is a link in a Trigger
        /// </summary>
        private bool _isTrigger;

        public CEventBase()
        {
            ValueBytes = new byte[CEventBase.DefaultMaxFrameSize];
            NBBytes = 0;
            ValueNode = new CEventNode();
            LinkedObject = null;
            // Frames are assumed to end with a CRC, which CompareBytes then strips unless the
            // caller asks for it to be compared.
            HasCRC = true;
        }

        public CEventBase(CEventType type) : this()
        {
            EventType = type;
        }

        /// <summary>
        /// Object Type to xml serializer
        /// </summary>
        [XmlAttribute("ObjectType")]
        public string ObjectType
        {
            // Written as an XML attribute so the concrete event type appears in the output.
            get { return GetType().AssemblyQualifiedName; }
            // The value is discarded. XmlSerializer only writes properties that have a public
            // setter.
            set { }
        }

        /// <summary>
        /// The decoder Name that return the event
        /// </summary>
        public string DecoderName { get; set; }

        /// <summary>
        /// The event date.
        /// The unit depend on the property DateUnit
        /// </summary>
        [XmlAttribute("EventDate")]
        public double EventDate { get; set; }

        /// <summary>
        /// The event date end.
        /// The unit depend on the property DateUnit
        /// </summary>
        public double EventDateEnd { get; set; }

        /// <summary>
        /// The duration of the event.
        /// The unit depend on the property DateUnit
        /// </summary>
        public double Duration { get; set; }

        /// <summary>
        /// The event type.
        /// </summary>
        [XmlIgnore]
        public CEventType EventType { get; set; }

        /// <summary>
        /// True if the event is a link in a Trigger
        /// </summary>
        [XmlIgnore]
        public bool IsTrigger
        {
            get { return _isTrigger; }
            set { _isTrigger = value; }
        }

        /// <summary>
        /// The Xml protocol layer serializer
        /// </summary>
        [XmlElement("EventType")]
        public CEventTypeSerializer XmlEventType
        {
            get
            {
                if (EventType == null)
                    return null;

                return new CEventTypeSerializer(EventType);
            }
            set { EventType = value.EventType; }
        }

        /// <summary>
        /// The decoded values to display
        /// </summary>
        public CEventNode ValueNode { get; set; }

        /// <summary>
        /// Tha data of the event
        /// </summary>
        public byte[] ValueBytes { get; set; }

        /// <summary>
        /// The number of bytes from the data value
        /// </summary>
        public int NBBytes { get; set; }

        /// <summary>
        /// The event direction.
        /// Allow to know if the event is from a card or a terminal
        /// </summary>
        public ESender Direction { get; set; }

        /// <summary>
        /// The protocol.
        /// Allow to know to which protocol belong the event
        /// </summary>
        public EProtocol EventProtocol { get; set; }

        /// <summary>
        /// If the event should not be displayed.
        /// Can be use to hide event in viewer like Shown Event filter
        /// </summary>
        public bool EventShouldNotBeDisplayed { get; set; }

        /// <summary>
        /// The event timings
        /// </summary>
        [XmlIgnore]
        public CEventTiming EventTiming { get; set; }

        /// <summary>
        /// The Xml protocol layer serializer
        /// </summary>
        [XmlElement("EventTiming")]
        public CEventTimingSerializer XmlEventTiming
        {
            get
            {
                if (EventTiming == null)
                    return null;

                return new CEventTimingSerializer(EventTiming);
            }
            set { EventTiming = value.EventTiming; }
        }

        /// <summary>
        /// The Linked object if the event is an error
        /// </summary>
        [XmlIgnore]
        public CLinkedObject LinkedObject { get; set; }

        /// <summary>
        /// The Xml protocol layer serializer
        /// </summary>
        [XmlElement("LinkedObject")]
        public CLinkedObjectSerializer XmlLinkedObject
        {
            get
            {
                if (LinkedObject == null)
                    return null;

                return new CLinkedObjectSerializer(LinkedObject);
            }
            set { LinkedObject = value.LinkedObject; }
        }

        /// <summary>
        /// True if the event contains a CRC
        /// </summary>
        public bool HasCRC { get; set; }

        /// <summary>
        /// The string of the event date.
        /// Depend on the property DateUnit
        /// </summary>
        public string EventDateString
        {
            get
            {
                // Internal dates are in ns and every other unit prints as clk. The '#'
                // placeholders round away fractions and group digits by three from the right, so
                // 1234567 reads as 1 234 567 ns.
                if (DateUnit == CConfigurationFlags.EEventDateUnit.Internal)
                    return this.EventDate.ToString("### ### ### ### ns");
                return this.EventDate.ToString("### ### ### ### clk");
            }
        }

        /// <summary>
        /// Represents the unit of the event date.
        /// Can be card clock, Internal Clock (ns), global clock.
        /// </summary>
        public CConfigurationFlags.EEventDateUnit DateUnit { get; set; }

        public string ProtocolName { get; set; }

        /// <summary>
        /// Return the value of the status error if the event contain a status.
        /// Empty if the event doesn't have status.
        /// </summary>
        public string ErrorString
        {
            get
            {
                // Looking up the label on ValueNode can copy a descendant's status onto the root
                // node.
                string error = this.GetEventStatusLabel();
                // The Status enum name is used only when no node carries a status description, and
                // only for CEvent instances.
                if (string.IsNullOrWhiteSpace(error) && this is CEvent && ((CEvent)this).Status != EErrorCode.None)
                {
                    error = CErrorLabel.GetErrorName(((CEvent)this).Status);
                }
                return error;
            }
        }

        public string ShortTitle { get; set; }

        /// <summary>
        /// Copies the descriptive fields but leaves ValueNode empty and never copies ValueBytes.
        /// NBBytes is taken from the source even though the buffer is not, so callers must follow
        /// with CopyBytes. EventType is shared by reference, and IsTrigger and ShowInViewerFilter
        /// are not copied.
        /// </summary>
        protected virtual void CopyFieldBase(CEventBase ceventBase)
        {
            if (ceventBase == null)
                return;

            this.EventType = ceventBase.EventType;
            this.ValueNode = new CEventNode();
            this.EventDate = ceventBase.EventDate;
            this.EventDateEnd = ceventBase.EventDateEnd;
            this.DateUnit = ceventBase.DateUnit;
            this.Direction = ceventBase.Direction;
            this.NBBytes = ceventBase.NBBytes;
            this.EventProtocol = ceventBase.EventProtocol;
            this.Duration = ceventBase.Duration;
            this.DecoderName = ceventBase.DecoderName;
            this.HasCRC = ceventBase.HasCRC;
            this.EventShouldNotBeDisplayed = ceventBase.EventShouldNotBeDisplayed;
            this.ProtocolName = ceventBase.ProtocolName;
            this.ShortTitle = ceventBase.ShortTitle;

            // LinkedObject and EventTiming are cloned so the copy does not share them. A null
            // source value leaves the target's own value in place.
            if (ceventBase.LinkedObject != null)
                this.LinkedObject = ceventBase.LinkedObject.Clone();
            if (ceventBase.EventTiming != null)
                this.EventTiming = ceventBase.EventTiming.Clone();
        }

        private bool _showInViewerFilter = true;
        [XmlIgnore]
        public bool ShowInViewerFilter
        {
            get => _showInViewerFilter;
            set => _showInViewerFilter = value;
        }

        /// <summary>
        /// Read from the byte data the byte at the offset index value given in parameter.
        /// </summary>
        /// <param name="offset">The byte data offset index</param>
        /// <returns>
        /// The value of the byte at the index in parameter
        /// </returns>
        public byte ReadByte(int offset)
        {
            if (this.ValueBytes == null)
                throw new Exception("The data to read is null");

            // Bounds are checked against the used length, not the buffer capacity. A negative
            // offset is left to Buffer.GetByte, which throws ArgumentOutOfRangeException.
            if (offset >= this.NBBytes)
                throw new Exception("The offset is out of range");

            return Buffer.GetByte(this.ValueBytes, offset);
        }

        /// <summary>
        /// Allow to write at the offset index in the data a new value.
        /// If the offset index + the size of the data to write is greater than the capacity byte
        /// of the data, then the data are expanded
        /// </summary>
        /// <param name="offset">The index of the data to write</param>
        /// <param name="value">The new value write in the byte data</param>
        public void WriteByte(int offset, byte value)
        {
            // The buffer grows to exactly offset + 1 bytes, and only the used bytes are carried
            // over. With 10 bytes used, writing at 300 gives a 301-byte buffer, zeros at 10..299
            // and NBBytes 301. Inside the current capacity, bytes between the old NBBytes and
            // offset keep whatever the buffer already held.
            if (offset >= this.ValueBytes.Length)
            {
                var data = new byte[offset + 1];
                Buffer.BlockCopy(this.ValueBytes, 0, data, 0, this.NBBytes);
                this.ValueBytes = data;
            }

            this.ValueBytes[offset] = value;
            if ((offset + 1) > this.NBBytes)
                this.NBBytes = offset + 1;
        }

        /// <summary>
        /// Returns a copy of a data with a given start index and the size to read,
        /// from the main byte data.
        /// </summary>
        /// <param name="offset">The index from where we have to read the byte data</param>
        /// <param name="nbBytes">The nb of bytes to read from the data</param>
        /// <returns>
        /// The data read in the byte data
        /// </returns>
        /// <exception cref="Exception">Raised when the (offset + nbBytes) is greater than the total capacity of the byte data</exception>
        public byte[] ReadData(int offset, int nbBytes)
        {
            // Returns a copy, so changes to the result do not reach ValueBytes.
            if (offset + nbBytes > this.NBBytes)
                throw new Exception("The data bytes count is less than the read bytes required");

            var data = new byte[nbBytes];
            Buffer.BlockCopy(this.ValueBytes, offset, data, 0, nbBytes);
            return data;
        }

        /// <summary>
        /// Allow to write an array of byte into the byte data at the offset index.
        /// If the index of data byte to write is out of the range of the byte data,
        /// then a new byte data is created with this size.
        /// </summary>
        /// <param name="offset">The index of the data in the byte data</param>
        /// <param name="data">The data to write</param>
        /// <param name="nbBytes">The size of the bytes to write in the byte data</param>
        /// <exception cref="Exception">Raised when the data to write is null</exception>
        public void WriteData(int offset, byte[] data, int nbBytes)
        {
            if (data == null)
                throw new Exception("Data to write is null");

            // The test is >=, so a write ending exactly at capacity also reallocates, to the same
            // size. For example, offset 250 with 6 bytes on a 256-byte buffer gives a new 256-byte
            // buffer.
            if ((offset + nbBytes) >= this.ValueBytes.Length)
            {
                var newValueBytes = new byte[offset + nbBytes];
                Buffer.BlockCopy(this.ValueBytes, 0, newValueBytes, 0, this.NBBytes);
                this.ValueBytes = newValueBytes;
            }

            // The first nbBytes of data are taken, so data must hold at least that many.
            Buffer.BlockCopy(data, 0, this.ValueBytes, offset, nbBytes);
            if ((offset + nbBytes) > this.NBBytes)
            {
                this.NBBytes = offset + nbBytes;
            }
        }

        /// <summary>
        /// Frames up to DefaultMaxFrameSize are written into the current buffer, which must then be
        /// at least length bytes. Bytes past length in that buffer are left as they were. Larger
        /// frames get a buffer of exactly length bytes.
        /// </summary>
        protected void CopyBytes(byte[] bytesToCopy, int indexStart, int length)
        {
            if (length > DefaultMaxFrameSize)
            {
                this.ValueBytes = new byte[length];
            }
            this.NBBytes = length;
            Buffer.BlockCopy(bytesToCopy, indexStart, this.ValueBytes, 0, length);
        }

        /// <summary>
        /// Initialize the byte data
        /// </summary>
        public void ClearBytes()
        {
            // A new array is allocated rather than the old one cleared, so arrays already taken
            // from ValueBytes keep their content.
            this.ValueBytes = new byte[CEventBase.DefaultMaxFrameSize];
            this.NBBytes = 0;
        }

        /// <summary>
        /// Search a timing by it's label
        /// </summary>
        /// <param name="timingName">The timing name to search for</param>
        /// <returns>
        /// The timing information associated with the timing name or null if the name is not found
        /// </returns>
        public CEventTimingDetail FindTiming(string timingName)
        {
            CEventTimingDetail timingDetail = null;
            if (this.EventTiming != null)
                timingDetail = this.EventTiming.FindTiming(timingName);
            return timingDetail;
        }

        /// <summary>
        /// Search a timing by it's label
        /// </summary>
        /// <param name="timingName">The timing name to search for</param>
        /// <returns>
        /// The list of timing associated with the timing name or null if the name is not found
        /// </returns>
        public List<CEventTimingDetail> FindAllTimings(string timingName)
        {
            List<CEventTimingDetail> timingsDetails = null;
            if (this.EventTiming != null)
                timingsDetails = this.EventTiming.FindAllTimings(timingName);
            return timingsDetails;
        }

        /// <summary>
        /// Return the Hex string representation of the payloads
        /// </summary>
        /// <returns></returns>
        public string GetBytesString()
        {
            // Only the used bytes are converted, never the spare capacity.
            var bytesString = CByteTools.ConvertBytesToHexString(this.ValueBytes, 0, this.NBBytes, "");
            return bytesString;
        }

        /// <summary>
        /// If the event has a status contained in the Value Node return this one,
        /// otherwise return empty
        /// </summary>
        /// <returns></returns>
        public string GetEventStatusLabel()
        {
            return this.ValueNode.GetEventStatusLabel();
        }


        /// <summary>
        /// Search a status node under the event root node with the given name.
        /// If the node was found then the label status is returned otherwise an
        /// empty string is return
        /// </summary>
        /// <param name="eventStatusName">The status name to search in the std nodes</param>
        /// <returns>
        /// Empty string if the status name was not found otherwise the corresponding status description
        /// </returns>
        public string GetEventStatusLabel(string eventStatusName)
        {
            var labelStatus = String.Empty;
            // Returns empty for a null root or an empty name without walking the tree.
            if (this.ValueNode != null && !String.IsNullOrEmpty(eventStatusName))
            {
                labelStatus = GetEventStatusLabel(this.ValueNode, eventStatusName);
            }
            return labelStatus;
        }

        /// <summary>
        /// Search a status node under the given node with the given name.
        /// If the node was found then the label status is returned otherwise an
        /// empty string is return
        /// </summary>
        /// <param name="node">The root node from where we have to search for the given status name</param>
        /// <param name="eventStatusName">The status name to search in the std nodes</param>
        /// <returns>
        /// Empty string if the status name was not found otherwise the corresponding status description
        /// </returns>
        private string GetEventStatusLabel(CEventNode node, string eventStatusName)
        {
            var result = String.Empty;
            if (string.IsNullOrEmpty(eventStatusName))
                return result;

            if (node != null)
            {
                // A node's own status is tested before its children, and the children are not
                // searched when it matches.
                if (node.EventNodeStatus != null && node.EventNodeStatus.Equals(eventStatusName))
                {
                    result = node.EventNodeStatus.StatusDescription;
                }
                else if (node.Nodes != null && node.Nodes.Count > 0)
                {
                    for (var i = 0; i < node.Nodes.Count; i++)
                    {
                        result = GetEventStatusLabel(node.Nodes[i], eventStatusName);
                        if (!String.IsNullOrEmpty(result))
                            i = node.Nodes.Count;
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Compare the string value with the byte data.
        /// All differences returned are relatives to the ee format.
        /// if the string limited by *, for ex: *AABB*,
        /// then we have to start searching the string in the middle of the data,
        /// for ex if my data --> is 11AABBAA then the return value is 0.
        /// Same if the * is put at the end of the data, for ex if my data --> is AABB11
        /// the return code is 0
        /// </summary>
        /// <param name="hexStringByteToCompare">The string used to search in the data</param>
        /// <param name="hexStringMask">The string representation of the mask</param>
        /// <param name="crcPresent">True to take in account the CRC when comparing</param>
        /// <returns>
        /// -1 in case of differences or 0 if bytes are the same
        /// </returns>
        public int CompareBytes(string hexStringByteToCompare, string hexStringMask, bool crcPresent)
        {
            int result;
            byte[] mask = null;
            if (!string.IsNullOrEmpty(hexStringMask))
                mask = CByteTools.ConvertHexStringToBytes(hexStringMask);

            bool startStar = false;
            bool endStar = false;
            // Only a leading or trailing '*' sets a flag. Every '*' is then removed wherever it
            // sits, and the mask is parsed only when it is non-empty.
            if (hexStringByteToCompare.StartsWith("*"))
                startStar = true;
            if (hexStringByteToCompare.EndsWith("*"))
                endStar = true;

            hexStringByteToCompare = hexStringByteToCompare.Replace("*", "");
            result = CompareBytes(CByteTools.ConvertHexStringToBytes(hexStringByteToCompare), mask, crcPresent, startStar, endStar);
            return result;
        }

        /// <summary>
        /// Compare the byte array with the byte data.
        /// All differences returned are relatives to the ee format.
        /// if the string limited by *, for ex: *AABB*,
        /// then we have to start searching the string in the middle of the data,
        /// for ex if my data --> is 11AABBAA then the return value is 0.
        /// Same if the * is put at the end of the data, for ex if my data --> is AABB11
        /// the return code is 0
        /// </summary>
        /// <param name="byteToCompare">The byte array used to search in the data</param>
        /// <param name="mask">The byte array used as a mask</param>
        /// <param name="crcPresent">True to take in account the CRC when comparing</param>
        /// <param name="startStar">True if the start of the data has to contains the data byte array</param>
        /// <param name="endStar">True if the end of the data has to contains the data byte array</param>
        /// <returns>
        /// -1 in case of differences or 0 if bytes are the same
        /// </returns>
        public int CompareBytes(byte[] byteToCompare, byte[] mask, bool crcPresent, bool startStar = false, bool endStar = false)
        {
            // Returns 0 when the frame matches the pattern and -1 otherwise.
            bool isTheSame = true;
            int nBBytes = NBBytes;
            int index = 0;
            int j = 0;
            int cpt = 0;
            // When the frame holds a CRC that the caller does not want compared, its last
            // NbBytesCrc bytes are left out of the comparison.
            if (!crcPresent && HasCRC)
                nBBytes = nBBytes - CCRCTools.NbBytesCrc;

            if ((nBBytes) > 1)
            {
                // read all bytes
                byte[] tmpBuffer = ReadData(0, nBBytes);

                while ((j < byteToCompare.Length) && (index < nBBytes))
                {
                    if (endStar && index == tmpBuffer.Length)
                    {
                        break;
                    }

                    // In star mode the pattern is searched anywhere in the data. On a mismatch,
                    // index moves back by the cpt bytes matched so far, and the index++ below
                    // resumes one byte after where that partial match began. For example, in data
                    // 11 AA BB AA the pattern AA BB fails at 0, matches at 1..2, and the loop ends
                    // with the pattern fully consumed.
                    if (startStar)
                    {
                        // In star mode the mask is indexed by pattern position, not data position.
                        if (mask != null && (j < mask.Length))
                        {
                            if (((tmpBuffer[index] & mask[j]) != (byteToCompare[j] & mask[j])))
                            {
                                isTheSame = false;
                                index -= cpt;
                                j = 0;
                                cpt = 0;
                            }
                            else
                            {
                                j++;
                                cpt++;
                                if (cpt == byteToCompare.Length)
                                    isTheSame = true;
                            }
                        }
                        else if (tmpBuffer[index] != byteToCompare[j])
                        {
                            isTheSame = false;
                            index -= cpt;
                            j = 0;
                            cpt = 0;
                        }
                        else
                        {
                            j++;
                            cpt++;
                            if (cpt == byteToCompare.Length)
                                isTheSame = true;
                        }
                    }
                    else
                    {
                        // Without stars the data and pattern are aligned from byte 0, and the mask
                        // is indexed by data position. Bytes past the mask end are compared in
                        // full. For example, data 12 34 with pattern 10 34 and mask F0 FF compares
                        // 0x10 to 0x10, then 34 to 34, and gives 0.
                        if (mask != null && ((index < mask.Length)))
                        {
                            if ((tmpBuffer[index] & mask[index]) != (byteToCompare[index] & mask[index]))
                            {
                                isTheSame = false;
                                break;
                            }
                        }
                        else if (tmpBuffer[index] != byteToCompare[index])
                        {
                            isTheSame = false;
                            break;
                        }

                        j++;
                    }

                    index++;
                }
            }
            else if ((nBBytes > 0) && (this.NBBytes > 0) && (byteToCompare.Length > 0))
            {
                if (ValueBytes[index] != byteToCompare[index] && mask == null)
                {
                    isTheSame = false;
                }
                else if (mask != null && mask.Length > 0 &&
                    (mask[index] & ValueBytes[index]) !=
                    (byteToCompare[index] & mask[index]))
                {
                    isTheSame = false;
                }

                index++;
            }

            // Without stars, the pattern has to be the whole data, no more and no less.
            if (!startStar && !endStar && byteToCompare.Length != nBBytes)
                isTheSame = false;

            if (!isTheSame)
                return -1;
            return 0;
        }

        /// <summary>
        /// Check if the event is a card event
        /// </summary>
        /// <returns>True if the event is a card event</returns>
        public bool IsCard()
        {
            return IsCard(this.Direction);
        }

        /// <summary>
        /// Check if the event is a terminal event
        /// </summary>
        /// <returns>True if the event is a terminal event</returns>
        public bool IsTerminal()
        {
            return IsTerminal(this.Direction);
        }

        /// <summary>
        /// Check if the event sender is a card
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <returns>True if the event is a card event</returns>
        public static bool IsCard(ESender sender)
        {
            // A sender in neither this list nor the terminal list, such as ESender.Unknown, is
            // neither card nor terminal.
            switch (sender)
            {
                case ESender.ICC:
                case ESender.LISTENER:
                case ESender.NFC_TARGET:
                case ESender.PICC:
                case ESender.PICC_A:
                case ESender.PICC_B:
                case ESender.UICC:
                case ESender.VICC:
                case ESender.HCR_SE:
                case ESender.I2C_SLAVE:
                case ESender.SPI_SLAVE:
                case ESender.USB_SLAVE:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Check if the event sender is a terminal
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <returns>True if the event is a terminal event</returns>
        public static bool IsTerminal(ESender sender)
        {
            switch (sender)
            {
                case ESender.CLF:
                case ESender.HCR_CLF:
                case ESender.I2C_MASTER:
                case ESender.NFC_INITIATOR:
                case ESender.PCD:
                case ESender.PCD_A:
                case ESender.PCD_B:
                case ESender.POLLER:
                case ESender.SPI_MASTER:
                case ESender.USB_MASTER:
                case ESender.VCD:
                case ESender.IFD:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Dispose the main value node and clear the byte data
        /// </summary>
        public virtual void Dispose()
        {
            // A second call does nothing. Afterwards ValueBytes is null while NBBytes keeps its
            // value, so byte reads fail. EventType and the child nodes may be shared with copies,
            // which are disposed along with this event.
            if (_alreadyDisposed)
                return;
            _alreadyDisposed = true;

            if (ValueNode != null)
            {
                ValueNode.Dispose();
            }
            ValueNode = null;
            ValueBytes = null;
            if (EventType != null)
            {
                EventType.Dispose();
            }
            EventType = null;
            LinkedObject = null;
        }

        /// <summary>
        /// The default detailed view wraps this event. Subclasses override it to provide their own.
        /// </summary>
        public virtual MpmLiteDetailedEvent ToDetailedEvent()
        {
            return new DefaultMpmLiteDetailedEvent(this);
        }

        /// <summary>
        /// Mixes every field, FNV style, with multiplication wrapping in the default unchecked
        /// context. Arrays hash by reference, so two buffers with equal content hash differently.
        /// Mutating any field changes the hash, which matters if the event is a key in a hashed
        /// collection.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = -2128831035;
            hashCode = hashCode * 16777619 ^ this.ObjectType.GetHashCode();

            if (this.DecoderName != null)
                hashCode = hashCode * 16777619 ^ this.DecoderName.GetHashCode();

            hashCode = hashCode * 16777619 ^ this.EventDate.GetHashCode();
            hashCode = hashCode * 16777619 ^ this.EventDateEnd.GetHashCode();
            hashCode = hashCode * 16777619 ^ this.Duration.GetHashCode();
            if (this.EventType != null)
                hashCode = hashCode * 16777619 ^ this.EventType.GetHashCode();

            if (this.ValueNode != null)
                hashCode = hashCode * 16777619 ^ this.ValueNode.GetHashCode();
            if (this.ValueBytes != null)
                hashCode = hashCode * 16777619 ^ this.ValueBytes.GetHashCode();

            hashCode = hashCode * 16777619 ^ this.NBBytes.GetHashCode();
            hashCode = hashCode * 16777619 ^ this.Direction.GetHashCode();
            hashCode = hashCode * 16777619 ^ this.EventProtocol.GetHashCode();
            hashCode = hashCode * 16777619 ^ this.EventShouldNotBeDisplayed.GetHashCode();

            if (this.EventTiming != null)
                hashCode = hashCode * 16777619 ^ this.EventTiming.GetHashCode();

            if (this.LinkedObject != null)
                hashCode = hashCode * 16777619 ^ this.LinkedObject.GetHashCode();

            hashCode = hashCode * 16777619 ^ this.HasCRC.GetHashCode();
            hashCode = hashCode * 16777619 ^ this.DateUnit.GetHashCode();
            if (this.ProtocolName != null)
                hashCode = hashCode * 16777619 ^ this.ProtocolName.GetHashCode();
            if (this.ShortTitle != null)
                hashCode = hashCode * 16777619 ^ this.ShortTitle.GetHashCode();

            return hashCode;
        }
    }
}
