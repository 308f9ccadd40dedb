using DecodeUtils.Enums;
using System;

namespace DecodeUtils.Events
{
    /// <summary>
    /// Event occuring on the device for a specific direction.
    /// </summary>
    [Serializable()]
    public class CMPLogEvent : CEvent
    {
        #region Constants

        /// <summary>
        /// The end measure.
        /// </summary>
        public const string EndMeasure = "End Measure";
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CMPLogEvent"/> class.
        /// </summary>
        public CMPLogEvent()
        {
            // Both constructors start in card clock units with a zero date; LoadValue(int, unit)
            // changes the unit.
            DateUnit = CConfigurationFlags.EEventDateUnit.CardClock;
            EventDate = 0;
            EventType = new CEventType();
            ValueNode = new CEventNode();
        }

        /// <summary>
        /// Construct the event with the associated type.
        /// </summary>
        /// <param name="type">The type.</param>
        public CMPLogEvent(CEventType type)
        {
            DateUnit = CConfigurationFlags.EEventDateUnit.CardClock;
            EventDate = 0;
            // The type is stored as given, so a null argument leaves EventType null.
            EventType = type;
            ValueNode = new CEventNode();
        }

        #endregion

        protected override void CopyFieldBase(CEventBase evt)
        {
            // An argument of any other type is ignored entirely, and the base copy is not called.
            CMPLogEvent mplogEvent = evt as CMPLogEvent;
            if (mplogEvent == null)
            {
                return;
            }
            base.CopyFieldBase(mplogEvent);
        }

        /// <summary>
        /// Clones the event.
        /// </summary>
        /// <returns>A copy of the event.</returns>
        public virtual CMPLogEvent Clone()
        {
            // Each property is assigned from this instance and nothing is cloned, so
            // reference-typed values are shared with the original.
            CMPLogEvent clone = new CMPLogEvent
            {
                DateUnit = DateUnit,
                EventType = EventType,
                DecoderName = DecoderName,
                EventDate = EventDate,
                Duration = Duration,
                EventProtocol = EventProtocol,
                EventShouldNotBeDisplayed = EventShouldNotBeDisplayed,
                Direction = Direction,
                ValueNode = ValueNode,
                EventDateEnd = EventDateEnd,
                EventTiming = EventTiming,
                HasCRC = HasCRC,
                IsTrigger = IsTrigger,
                LinkedObject = LinkedObject,
                NBBytes = NBBytes,
                ObjectType = ObjectType,
                ProtocolName = ProtocolName,
                ShortTitle = ShortTitle,
                ShowInViewerFilter = ShowInViewerFilter,
                Status = Status,
                ValueBytes = ValueBytes,
            };

            return clone;
        }

        /// <summary>
        /// Gets the value and put it in the internal buffer.
        /// </summary>
        /// <param name="field">The field.</param>
        public virtual void LoadValue(int field)
        {
        }

        /// <summary>
        /// Gets the value and put it in the internal buffer.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="dateUnit">The date unit.</param>
        public virtual void LoadValue(int field, CConfigurationFlags.EEventDateUnit dateUnit)
        {
            // Only the unit is stored; no value is loaded here.
            DateUnit = dateUnit;
        }
    }
}
