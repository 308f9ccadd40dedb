using DecodeUtils.Enums;
using System;
using System.Collections.Generic;

namespace DecodeUtils.Events
{
    /// <summary>
    /// Different trace events.
    /// </summary>
    [Serializable()]
    public class CTraceEvents
    {
        #region Enumeration
        public enum ETraceType
        {
            /// <summary>
            /// Numbering starts at 1, so default(ETraceType) is 0 and matches no member; the
            /// constructors set SpyEvents explicitly.
            /// </summary>
            SpyEvents = 1,
            BurstCurrentMeasurement,
            BurstVoltageMeasurement,
            ZoomOnClock,
            BurstRfMeasurement,
            Unknown
        }
        #endregion

        #region Fields

        /// <summary>
        /// List of events.
        /// </summary>
        private Dictionary<EProtocol, List<CEventBase>> m_eventsDecodedList;

        /// <summary>
        /// Device type.
        /// </summary>
        private EType m_typeOfDevice;

        /// <summary>
        /// Type of the trace.
        /// </summary>
        private ETraceType m_traceType;

        /// <summary>
        /// Configuration flags.
        /// </summary>
        private CConfigurationFlags m_configurationFlags;

        /// <summary>
        /// Type of event rate.
        /// </summary>
        private EDataRateType m_dataRateType;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the events decoded list.
        /// </summary>
        /// <value>The events decoded list.</value>
        public Dictionary<EProtocol, List<CEventBase>> EventsDecodedList
        {
            get
            {
                return m_eventsDecodedList;
            }
            set
            {
                m_eventsDecodedList = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of the device.
        /// </summary>
        /// <value>The device type.</value>
        public EType TypeOfDevice
        {
            get
            {
                return m_typeOfDevice;
            }
            set
            {
                m_typeOfDevice = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of the trace.
        /// </summary>
        /// <value>The type of the trace.</value>
        public ETraceType TraceType
        {
            get
            {
                return m_traceType;
            }
            set
            {
                m_traceType = value;
            }
        }

        /// <summary>
        /// Gets or sets the configuration flags.
        /// </summary>
        /// <value>The configuration flags.</value>
        public CConfigurationFlags ConfigurationFlags
        {
            get
            {
                return m_configurationFlags;
            }
            set
            {
                m_configurationFlags = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of the date rate.
        /// </summary>
        /// <value>The type of the date rate.</value>
        public EDataRateType DataRateType
        {
            get
            {
                return m_dataRateType;
            }
            set
            {
                m_dataRateType = value;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CTraceEvents"/> class.
        /// </summary>
        public CTraceEvents()
        {
            // ConfigurationFlags stays null, and TypeOfDevice and DataRateType keep their default
            // values.
            EventsDecodedList = new Dictionary<EProtocol, List<CEventBase>>();
            TraceType = ETraceType.SpyEvents;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CTraceEvents"/> class.
        /// </summary>
        /// <param name="traceEvents">The trace events.</param>
        public CTraceEvents(CTraceEvents traceEvents)
        {
            if (traceEvents != null)
            {
                // The dictionary is new, but each protocol's list is the same instance as in the
                // source, so adding or removing events in one trace changes the other. A null
                // EventsDecodedList in the source throws ArgumentNullException.
                EventsDecodedList = new Dictionary<EProtocol, List<CEventBase>>(traceEvents.EventsDecodedList);
                TraceType = traceEvents.TraceType;
                TypeOfDevice = traceEvents.TypeOfDevice;
                ConfigurationFlags = traceEvents.ConfigurationFlags;
                DataRateType = traceEvents.DataRateType;
            }
            else
            {
                EventsDecodedList = new Dictionary<EProtocol, List<CEventBase>>();
                TraceType = ETraceType.SpyEvents;
            }
        }
        #endregion
    }
}
