using System;
using System.Collections.Generic;

namespace DecodeUtils
{
    /// <summary>
    /// Marked serializable so the public EventNodeType label is kept when event trees are
    /// serialized.
    /// </summary>
    [Serializable]
    public class CEventNodeType
    {       
        /// <summary>
        /// The type of the node e.g : Hexa, Binary, Ascii, Custom
        /// </summary>
        public string EventNodeType;

        #region Enums
        /// <summary>
        /// Basic CEventNodeType provided in the Generic School
        /// </summary>
        public enum EEventNodeTypeBase
        {
            //Unknown
            UNKNOWN,

            //Hexadecimal Type
            HEXA,

            //Historical Bytes
			HISTORICAL_BYTES,

            //Reserved For Future Use
			RFU,

            //some Cyclic Redundancy Code
			CRC,

            //To inform bit rate is not constant bewteen 2 bytes
            BitRate
        }

        /// <summary>
        /// This table is the only link between the enum and its labels. Every lookup throws
        /// KeyNotFoundException for an enum value missing here, so a new enum member needs a
        /// matching entry.
        /// </summary>
        private static Dictionary<EEventNodeTypeBase, string> _labels = new Dictionary<EEventNodeTypeBase, string>
        {
            { EEventNodeTypeBase.UNKNOWN, "Unknown" },
            { EEventNodeTypeBase.HEXA, "Hexa" },
            { EEventNodeTypeBase.HISTORICAL_BYTES, "Historical bytes" },
            { EEventNodeTypeBase.CRC, "CRC" },
            { EEventNodeTypeBase.RFU, "RFU" },
            { EEventNodeTypeBase.BitRate, "Bit Rate" }
        };
        #endregion Enums

        #region Constructors
        /// <summary>
        /// Initialize the fields of the CEventNodeType object. Defines the type as Unknown.
        /// </summary>    
        public CEventNodeType()
        {
            EventNodeType = _labels[EEventNodeTypeBase.UNKNOWN];
        }

        /// <summary>
        /// Initialize the fields of the CEventNodeType Object.
        /// </summary>
        /// <param name="typeBase">the CEventNodeType defined in the enumerator</param>
        public CEventNodeType(EEventNodeTypeBase typeBase)
        {
            // EventNodeType holds the label text, not the enum value.
            EventNodeType = _labels[typeBase];
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Change the type of the CEventNodeType
        /// </summary>
        /// <param name="typeBase">the CEventNodeType defined in the enumerator</param>
        public void ChangeType(EEventNodeTypeBase typeBase)
        {
            EventNodeType = _labels[typeBase];
        }

        /// <summary>
        /// Verify if the current type of the CEventNodeType is the same as the one referenced
        /// </summary>
        /// <param name="type">Reference type</param>
        /// <returns>true if it's the same type, false else</returns>
        public virtual bool IsType(EEventNodeTypeBase type)
        {
            // This is a string comparison of labels. Any node whose EventNodeType was set directly
            // to the same text also counts as that type.
            return EventNodeType == _labels[type];
        }
        #endregion Public Methods

        #region Public Static Methods
        /// <summary>
        /// Gets the label of a known type base.
        /// </summary>
        /// <param name="typeBase">Enumerator reference of a CEventNodeType.</param>
        /// <returns>the label reference in the Generic School.</returns>
        public static string GetTypeBaseLabel(EEventNodeTypeBase typeBase)
        {
            return _labels[typeBase];
        }
        #endregion Public Static Methods
    }
}
