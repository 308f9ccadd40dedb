using System.Collections.Generic;

namespace DecodeUtils
{
    /// <summary>
    /// Event type for event : GPIO etc.
    /// </summary>
    [System.Serializable]
    public class CEventType
    {
        /// <summary>
        /// Type of the event.
        /// </summary>
        public string EventType;

        /// <summary>
        /// type labels.
        /// </summary>
        private static readonly Dictionary<EEventTypeBase, string> Labels = new Dictionary<EEventTypeBase, string>
            {
                {EEventTypeBase.UNKNOWN, "Unknown"},
                {EEventTypeBase.RFU, "RFU"},
                {EEventTypeBase.RESET, "Reset"},
                {EEventTypeBase.CARD_MUTE, "Card mute"}
            };

        /// <summary>
        /// Base type of an event.
        /// </summary>
        public enum EEventTypeBase
        {
            /// <summary>
            /// Unknown.
            /// </summary>
            UNKNOWN,

            /// <summary>
            /// Reserved for future use.
            /// </summary>
            RFU,

            /// <summary>
            /// Reset.
            /// </summary>
            RESET,

            /// <summary>
            /// Card mute.
            /// </summary>
            CARD_MUTE
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CEventType"/> class.
        /// </summary>
        public CEventType()
        {
            // Labels holds every EEventTypeBase member. A value cast from an undefined number
            // throws KeyNotFoundException here and in every other lookup.
            EventType = Labels[EEventTypeBase.UNKNOWN];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CEventType"/> class.
        /// </summary>
        /// <param name="typeBase">The event type.</param>
        public CEventType(EEventTypeBase typeBase)
        {
            EventType = Labels[typeBase];
        }

        /// <summary>
        /// Changes the type.
        /// </summary>
        /// <param name="typeBase">The event type.</param>
        public void ChangeType(EEventTypeBase typeBase)
        {
            EventType = Labels[typeBase];
        }


        /// <summary>
        /// Determines whether the event is of the type Param.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>
        ///   <c>true</c> if the specified type is type; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsType(EEventTypeBase type)
        {
            // Ordinal comparison of the stored label, so text set directly into EventType matches
            // no base type; after Dispose, EventType is null and matches none.
            return EventType == Labels[type];
        }


        /// <summary>
        /// Gets the type of the base label.
        /// </summary>
        /// <param name="typeBase">The type base.</param>
        /// <returns></returns>
        public static string GetTypeBaseLabel(EEventTypeBase typeBase)
        {
            return Labels[typeBase];
        }

        /// <summary>
        /// Clones the properties.
        /// </summary>
        /// <param name="evtType">The evt type.</param>
        public virtual void CloneProperties(CEventType evtType)
        {
            if (evtType == null)
            {
                return;
            }

            evtType.EventType = EventType;
        }

        #region Dispose members
        /// <summary>
        //    Boolean variable to indicate obj is disposed or not
        /// </summary>
        private bool _alreadyDisposed;

        /// <summary>
        /// Dispose The object
        /// </summary>
        public void Dispose()
        {
            // return if already disposed
            if (_alreadyDisposed)
            {
                // Calls after the first do nothing.
                return;
            }

            // Indicate object already disposed
            _alreadyDisposed = true;

            // Cleaning Managed member
            EventType = null;
        }
        #endregion
    }
}
