using DecodeUtils.Enums;
using DecodeUtils.XML;
using System;
using System.Xml.Serialization;

namespace DecodeUtils.Events
{
    /// <summary>
    /// Event node status.
    /// </summary>
    [Serializable()]
    public class CEventNodeStatus
    {
        #region Constants
        #region Names

        /// <summary>
        /// CRC name.
        /// </summary>
        public const string CRC_ERROR = "CRC_ERROR";

        /// <summary>
        /// The bit rate error.
        /// </summary>
        public const string BIT_RATE_ERROR = "BIT_RATE_ERROR";

        /// <summary>
        /// The unknown command.
        /// </summary>
        public const string UNKNOWN_COMMAND = "UNKNOWN_COMMAND";

        /// <summary>
        /// The frame not complete.
        /// </summary>
        public const string FRAME_NOT_COMPLETE = "FRAME_NOT_COMPLETE";

        /// <summary>
        /// The frame too long.
        /// </summary>
        public const string FRAME_TOO_LONG = "FRAME_TOO_LONG";
        #endregion

        #region Descriptions

        /// <summary>
        /// CRC A description.
        /// </summary>
        public const string CRC_ERROR_A_DESC = "CRC False.";

        /// <summary>
        /// The bit rate error description.
        /// </summary>
        public const string BIT_RATE_ERROR_DESC = "Bit rate error.";

        /// <summary>
        /// The unknown command description.
        /// </summary>
        public const string UNKNOWN_COMMAND_DESC = "Unknown command.";

        /// <summary>
        /// The frame not complete description.
        /// </summary>
        public const string FRAME_NOT_COMPLETE_DESC = "Frame not complete.";

        /// <summary>
        /// The frame too long description.
        /// </summary>
        public const string FRAME_TOO_LONG_DESC = "Frame too long: standard length is not respected.";
        #endregion

        #endregion

        #region Enumerations
        /// <summary>
        /// Common errors.
        /// </summary>
        public enum ENodeStatusBase
        {
            /// <summary>
            /// CRC
            /// </summary>
            CRC_ERROR,

            /// <summary>
            /// BIT_RATE
            /// </summary>
            BIT_RATE_ERROR,

            /// <summary>
            /// UNKNOWN_COMMAND
            /// </summary>
            UNKNOWN_COMMAND,

            /// <summary>
            /// FRAME_NOT_COMPLETE
            /// </summary>
            FRAME_NOT_COMPLETE,

            /// <summary>
            /// FRAME_TOO_LONG
            /// </summary>
            FRAME_TOO_LONG
        }
        #endregion

        #region Fields
        /// <summary>
        /// The name of the status : CRC_ERROR,...
        /// </summary>
        private string m_statusName;

        /// <summary>
        /// The status description.
        /// </summary>
        private string m_statusDescription;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the name of the status.
        /// </summary>
        /// <value>
        /// The name of the status.
        /// </value>
        public string StatusName
        {
            get
            {
                return m_statusName;
            }
            set
            {
                m_statusName = value;
            }
        }
        /// <summary>
        /// Gets or sets the status description.
        /// </summary>
        /// <value>
        /// The status description.
        /// </value>
        public string StatusDescription
        {
            get
            {
                return m_statusDescription;
            }
            set
            {
                m_statusDescription = value;
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="CEventNodeStatus"/> class.
        /// </summary>
        public CEventNodeStatus()
        {

            /// <summary>
            /// The status description.
            /// </summary>
            m_statusDescription = string.Empty;

            /// <summary>
            /// The status name : CRC_ERROR,...
            /// </summary>
            m_statusName = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CEventNodeStatus"/> class.
        /// </summary>
        /// <param name="status">The status.</param>
        public CEventNodeStatus(ENodeStatusBase status)
            : this()
        {
            // Name and description come from the same enum value, so they always agree. An enum
            // value outside the five named members gives "Unknown error" as both name and
            // description.
            StatusName = GetBaseNameString(status);
            StatusDescription = GetBaseDescription(status);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CEventNodeStatus"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="status">The status.</param>
        public CEventNodeStatus(string name, string status)
        {
            // This constructor does not chain to the parameterless one, so null arguments are
            // stored as null rather than replaced by empty strings.
            m_statusDescription = status;
            m_statusName = name;
        }

        /// <summary>
        /// Shallow copy cwonstructor.
        /// </summary>
        /// <param name="eventNodeStatus">A node status to used as an example for creation.</param>
        public CEventNodeStatus(CEventNodeStatus eventNodeStatus)
            : this()
        {
            // A null source leaves both fields as the empty strings set by the chained
            // constructor.
            if (eventNodeStatus != null)
            {
                m_statusName = eventNodeStatus.StatusName;
                m_statusDescription = eventNodeStatus.StatusDescription;
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Determines whether the specified side keys area node status is similar to this object.
        /// </summary>
        /// <param name="eventStatusName">Name of the event status.</param>
        /// <returns>
        /// 	<c>true</c> if the specified status is similar; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool Equals(string eventStatusName)
        {
            // Ordinal, case-sensitive comparison against StatusName; a null argument throws
            // NullReferenceException. This is an overload taking a string, not an override of
            // Equals(object), so code that calls Equals(object) does not reach it.
            return eventStatusName.Equals(StatusName);
        }

        /// <summary>
        /// Gets the base name.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <returns></returns>
        public string GetBaseDescription(ENodeStatusBase status)
        {
            // Each case maps an enum value to its description constant. A new enum member needs a
            // case here, in GetBaseNameString and in GetErrorLabel, or it falls to the default
            // text.
            switch (status)
            {
                case ENodeStatusBase.CRC_ERROR:
                    return CRC_ERROR_A_DESC;
                case ENodeStatusBase.BIT_RATE_ERROR:
                    return BIT_RATE_ERROR_DESC;
                case ENodeStatusBase.UNKNOWN_COMMAND:
                    return UNKNOWN_COMMAND_DESC;
                case ENodeStatusBase.FRAME_NOT_COMPLETE:
                    return FRAME_NOT_COMPLETE_DESC;
                case ENodeStatusBase.FRAME_TOO_LONG:
                    return FRAME_TOO_LONG_DESC;
                default:
                    return "Unknown error";
            }

        }

        /// <summary>
        /// Gets the base name.
        /// </summary>
        /// <param name="statusName">Name of the status.</param>
        /// <returns></returns>
        public virtual string GetBaseDescription(string statusName)
        {
            // Names are matched exactly, ordinal and case-sensitive, against the name constants. A
            // null name throws; any other string, including an empty one, gives "Unknown error".
            if (statusName.Equals(CRC_ERROR))
            {
                return GetBaseDescription(ENodeStatusBase.CRC_ERROR);
            }
            if (statusName.Equals(BIT_RATE_ERROR))
            {
                return GetBaseDescription(ENodeStatusBase.BIT_RATE_ERROR);
            }
            if (statusName.Equals(UNKNOWN_COMMAND))
            {
                return GetBaseDescription(ENodeStatusBase.UNKNOWN_COMMAND);
            }
            if (statusName.Equals(FRAME_NOT_COMPLETE))
            {
                return GetBaseDescription(ENodeStatusBase.FRAME_NOT_COMPLETE);
            }
            if (statusName.Equals(FRAME_TOO_LONG))
            {
                return GetBaseDescription(ENodeStatusBase.FRAME_TOO_LONG);
            }

            return "Unknown error";
        }

        /// <summary>
        /// Return CEventNodeStatus serialized type tag from a base status.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <returns>
        /// Event node  status base type.
        /// </returns>
        public static string GetBaseNameString(ENodeStatusBase status)
        {
            // The returned names equal the enum member names, so a status built from the enum is
            // matched again by the string overloads.
            switch (status)
            {
                case ENodeStatusBase.CRC_ERROR:
                    return CRC_ERROR;
                case ENodeStatusBase.BIT_RATE_ERROR:
                    return BIT_RATE_ERROR;
                case ENodeStatusBase.UNKNOWN_COMMAND:
                    return UNKNOWN_COMMAND;
                case ENodeStatusBase.FRAME_NOT_COMPLETE:
                    return FRAME_NOT_COMPLETE;
                case ENodeStatusBase.FRAME_TOO_LONG:
                    return FRAME_TOO_LONG;
                default:
                    // This fallback is not one of the name constants, so the string overloads
                    // treat it as unknown.
                    return "Unknown error";
            }
        }

        /// <summary>
        /// Clone the event node status.
        /// </summary>
        /// <returns/>
        public virtual CEventNodeStatus Clone()
        {
            // The instance holds only two strings, which are immutable, so the copy and the
            // original cannot affect each other.
            CEventNodeStatus eventNodeStatus = new CEventNodeStatus(this);
            return eventNodeStatus;
        }

        /// <summary>
        /// Gets the error label.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <returns></returns>
        public static string GetErrorLabel(ENodeStatusBase status)
        {
            // These short labels differ from the descriptions; FRAME_NOT_COMPLETE is labelled by
            // byte count rather than by its name.
            switch (status)
            {
                case ENodeStatusBase.BIT_RATE_ERROR:
                    return "Bit rate";
                case ENodeStatusBase.CRC_ERROR:
                    return "CRC";
                case ENodeStatusBase.UNKNOWN_COMMAND:
                    return "Unknown command";
                case ENodeStatusBase.FRAME_NOT_COMPLETE:
                    return "Number of bytes";
                case ENodeStatusBase.FRAME_TOO_LONG:
                    return "Too many bytes";
                default:
                    return "Unknown";

            }
        }

        /// <summary>
        /// Gets the error label.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <returns></returns>
        public static string GetErrorLabel(string status)
        {
            // A null or unrecognised status reaches the default and returns an empty string, not
            // "Unknown" as the enum overload does.
            switch (status)
            {
                case BIT_RATE_ERROR:
                    return GetErrorLabel(ENodeStatusBase.BIT_RATE_ERROR);
                case CRC_ERROR:
                    return GetErrorLabel(ENodeStatusBase.CRC_ERROR);
                case UNKNOWN_COMMAND:
                    return GetErrorLabel(ENodeStatusBase.UNKNOWN_COMMAND);
                case FRAME_NOT_COMPLETE:
                    return GetErrorLabel(ENodeStatusBase.FRAME_NOT_COMPLETE);
                case FRAME_TOO_LONG:
                    return GetErrorLabel(ENodeStatusBase.FRAME_TOO_LONG);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Determines whether [is relevant error] [the specified status].
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="eventType">Type of the event.</param>
        /// <returns></returns>
        public static ERelevantError IsRelevantError(string status, CEventType eventType)
        {
            return ERelevantError.STATUS_UNKNOWN;
        }

        /// <summary>
        /// Determines whether [is relevant error] [the specified event type].
        /// </summary>
        /// <param name="eventType">Type of the event.</param>
        /// <returns>
        ///   <c>true</c> if [is relevant error] [the specified event type]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsRelevantError(CEventType eventType)
        {
            return false;
        }
        #endregion
    }
}
