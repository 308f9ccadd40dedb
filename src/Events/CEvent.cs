/*
 * Adds an error status to the base event and builds events from scratch, from all or part of
 * another event's bytes, or from a bare base event. Copies run CopyFieldBase for the scalar
 * fields, then the display tree, then CopyBytes for the payload. CopyBytes reuses the default-size
 * buffer the base constructor allocated unless the length is larger. AddTimingNode hangs the
 * event's timings under its display tree.
 */
using System;
using MPModel.Tools.ExtensionMethods;
using DecodeUtils.Enums;

namespace DecodeUtils.Events
{
    [Serializable]
    public class CEvent : CEventBase
    {
        /// <summary>
        /// The label of the item for the event header
        /// </summary>
        public const string HEADER_EVENT = "Header Event";

        /// <summary>
        /// The event error code
        /// </summary>
        public EErrorCode Status { get; set; }

        /// <summary>
        /// The implicit base constructor has already allocated the default payload buffer and set
        /// HasCRC; this resets the dates, direction, status and byte count.
        /// </summary>
        public CEvent(CEventType type)
        {
            EventType = type;
            ValueNode = new CEventNode();
            EventDate = 0;
            Duration = 0;
            Direction = ESender.Unknown;
            DateUnit = CConfigurationFlags.EEventDateUnit.CardClock;
            Status = EErrorCode.None;
            NBBytes = 0;
        }

        public CEvent() : this(new CEventType())
        {

        }

        /// <summary>
        /// On null the event keeps only what the base constructor set.
        /// </summary>
        public CEvent(CEvent cevent)
        {
            if (cevent == null)
                return;

            CopyField(cevent);

            CopyBytes(cevent.ValueBytes, 0, cevent.NBBytes);
        }

        /// <summary>
        /// Copies the source's fields but only a slice of its bytes: with index 2 and length 3 the
        /// payload becomes the source's bytes 2 to 4, and NBBytes ends at 3.
        /// </summary>
        public CEvent(CEvent cevent, int indexOfBytesToCopy, int bytesLenghtToCopy)
        {
            if (cevent == null)
                return;

            CopyField(cevent);

            // Must follow CopyField, whose base copy sets NBBytes to the source's full count;
            // CopyBytes overwrites it with the slice length.
            CopyBytes(cevent.ValueBytes, indexOfBytesToCopy, bytesLenghtToCopy);
        }

        /// <summary>
        /// A base event carries no status, so the status starts at None, and the display tree stays
        /// the empty node CopyFieldBase creates.
        /// </summary>
        public CEvent(CEventBase ceventBase)
        {
            if (ceventBase == null)
                return;

            CopyFieldBase(ceventBase);

            Status = EErrorCode.None;

            CopyBytes(ceventBase.ValueBytes, 0, ceventBase.NBBytes);
        }

        private void CopyField(CEvent cevent)
        {
            if (cevent == null)
                return;

            CopyFieldBase(cevent);

            ValueNode = new CEventNode(cevent.ValueNode);

            Status = cevent.Status;
        }

        public override string ToString()
        {
            return ValueNode.ToString();
        }

        /// <summary>
        /// Equal when start and end dates match to ten-digit precision and decoder name, direction
        /// and event type name are equal; status, bytes and display tree are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            var ev = obj as CEvent;
            if (ev == null)
                return false;

            return ((this.EventDate.MpEqual10DigitsPrecision(ev.EventDate) &&
                     this.EventDateEnd.MpEqual10DigitsPrecision(ev.EventDateEnd)) &&
                     this.DecoderName == ev.DecoderName &&
                     this.Direction == ev.Direction &&
                     this.EventType.EventType == ev.EventType.EventType);
        }

        public override int GetHashCode()
        {
            // Only what Equals compares, dates aside as they are equal within a precision, so
            // equal events share a hash code.
            int hashCode = -2128831035;
            if (this.DecoderName != null)
                hashCode = hashCode * 16777619 ^ this.DecoderName.GetHashCode();
            hashCode = hashCode * 16777619 ^ this.Direction.GetHashCode();
            if (this.EventType != null && this.EventType.EventType != null)
                hashCode = hashCode * 16777619 ^ this.EventType.EventType.GetHashCode();

            return hashCode;
        }

        /// <summary>
        /// Each call appends another zero-byte Timings child at the end, with one child per timing
        /// detail; a detail's status text becomes a status named Timings only when non-empty.
        /// </summary>
        public virtual void AddTimingNode()
        {
            if (EventTiming != null && EventTiming.TimingsDetails.Count > 0)
            {
                CEventNode eventNode = ValueNode.AddChild("Timings", 0);
                eventNode.NodeType = CEventNode.ENodeType.EVENT_TIMING;

                foreach (CEventTimingDetail eventTimingDetail in EventTiming.TimingsDetails.Values)
                {
                    var newNode = eventNode.AddChild(eventTimingDetail.TimingLabel, 0);
                    if (!string.IsNullOrEmpty(eventTimingDetail.TimingStatusDetail))
                        newNode.EventNodeStatus = new CEventNodeStatus("Timings",
                            eventTimingDetail.TimingStatusDetail);
                }
            }
        }
    }
}
