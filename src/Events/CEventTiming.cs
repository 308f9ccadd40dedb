using DecodeUtils.Enums;
using DecodeUtils.XML;
using MPModel.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace DecodeUtils.Events
{
    /// <summary>
    /// Timing measurement between event.
    /// </summary>
    [Serializable()]
    public abstract class CEventTiming : ISerializable
    {
        #region Fields

        /// <summary>
        ///  Name of the timing calculation.
        /// </summary>
        protected string m_timingName;

        /// <summary>
        /// Status of the timing.
        /// </summary>
        protected string m_timingStatus;

        /// <summary>
        /// Name shown in viewer.
        /// </summary>
        protected string m_timingShortLabel;

        /// <summary>
        /// Description of the timing.
        /// </summary>
        protected string m_timingLabel;

        /// <summary>
        /// Date unit used by event diagram.
        /// </summary>
        protected CConfigurationFlags.EEventDateUnit m_dateUnit;

        /// <summary>
        /// All individual timing requirement to define this signal, sorted by signal profile.
        /// </summary>
        protected CSerializableDictionary<string, CEventTimingDetail> m_timingsDetails;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the timing status.
        /// </summary>
        /// <value>The timing status.</value>
        public string TimingStatus
        {
            get { return m_timingStatus; }
            set { m_timingStatus = value; }
        }

        /// <summary>
        /// Gets or sets the name of the timing short.
        /// </summary>
        /// <value>The name of the timing short.</value>
        public string TimingShortLabel
        {
            get { return m_timingShortLabel; }
            set { m_timingShortLabel = value; }
        }

        /// <summary>
        /// Gets or sets the timing label.
        /// </summary>
        /// <value>The timing label.</value>
        public string TimingLabel
        {
            get { return m_timingLabel; }
            set { m_timingLabel = value; }
        }

        /// <summary>
        /// Gets or sets the unit of the timing.
        /// </summary>
        /// <value>The unit of the timing.</value>
        public CConfigurationFlags.EEventDateUnit DateUnit
        {
            get { return m_dateUnit; }
            set { m_dateUnit = value; }
        }


        /// <summary>
        /// Gets or sets the timings details.
        /// </summary>
        /// <value>The timings details.</value>
        public CSerializableDictionary<string, CEventTimingDetail> TimingsDetails
        {
            get
            {
                return m_timingsDetails;
            }
            set
            {
                m_timingsDetails = value;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="CEventTiming"/> class.
        /// </summary>
        public CEventTiming()
        {
            // Every string starts empty and the details dictionary starts allocated, so the Find
            // methods and Finalyse can run on a fresh instance.
            m_timingShortLabel = string.Empty;
            m_timingLabel = string.Empty;
            m_timingName = string.Empty;
            m_timingStatus = string.Empty;
            // Finalyse formats in ns, µs, ms or s only when DateUnit is Internal, this default;
            // in card clock, values print as a clock count.
            m_dateUnit = CConfigurationFlags.EEventDateUnit.Internal;
            m_timingsDetails = new CSerializableDictionary<string, CEventTimingDetail>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CEventTiming"/> class.
        /// </summary>
        /// <param name="dateUnit">The date unit.</param>
        public CEventTiming(CConfigurationFlags.EEventDateUnit dateUnit)
            : this()
        {
            m_dateUnit = dateUnit;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CEventTiming"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="ctxt">The CTXT.</param>
        public CEventTiming(SerializationInfo info, StreamingContext ctxt)
        {
            // Each key read here must match the one written in GetObjectData, or deserialization
            // throws SerializationException.
            m_timingName = (string)info.GetValue("TimingName", typeof(string));
            m_timingStatus = (string)info.GetValue("TimingStatus", typeof(string));
            m_timingShortLabel = (string)info.GetValue("TimingShortLabel", typeof(string));
            m_timingLabel = (string)info.GetValue("TimingLabel", typeof(string));
            m_dateUnit = (CConfigurationFlags.EEventDateUnit)info.GetValue("DateUnit", typeof(CConfigurationFlags.EEventDateUnit));
            // Keys and values arrive as two parallel lists; entry i of one belongs with entry i of
            // the other.
            List<string> timingsDetailKeys = (List<string>)info.GetValue("TimingsDetailKeys", typeof(List<string>));
            List<CEventTimingDetail> timingsDetailValues = (List<CEventTimingDetail>)info.GetValue("TimingsDetailValues", typeof(List<CEventTimingDetail>));
            m_timingsDetails = new CSerializableDictionary<string, CEventTimingDetail>();
            // A null key list, written when the dictionary was null, still gives an empty,
            // non-null dictionary. A value list shorter than the key list throws
            // ArgumentOutOfRangeException.
            if (timingsDetailKeys != null)
            {
                for (int i = 0; i < timingsDetailKeys.Count; i++)
                {
                    m_timingsDetails.Add(timingsDetailKeys[i], timingsDetailValues[i]);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CEventTiming"/> class.
        /// </summary>
        /// <param name="timing">The timing.</param>
        public CEventTiming(CEventTiming timing)
            : this()
        {
            // A null source keeps the defaults from the chained constructor.
            if (timing == null)
            {
                return;
            }

            m_timingShortLabel = timing.TimingShortLabel;
            m_timingLabel = timing.TimingLabel;
            m_timingName = timing.m_timingName;
            m_timingStatus = timing.TimingStatus;
            m_dateUnit = timing.DateUnit;
            // Each detail is copied into a new CEventTimingDetail, so editing a detail of the copy
            // leaves the source unchanged. A null or empty source dictionary keeps the empty one
            // from the chained constructor.
            if (timing.TimingsDetails != null && timing.TimingsDetails.Count > 0)
            {
                TimingsDetails = new CSerializableDictionary<string, CEventTimingDetail>();
                foreach (KeyValuePair<string, CEventTimingDetail> timingsDetail in timing.TimingsDetails)
                {
                    TimingsDetails.Add(timingsDetail.Key, new CEventTimingDetail(timingsDetail.Value));
                }
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Clone the event node.
        /// </summary>
        /// <returns></returns>
        public abstract CEventTiming Clone();

        /// <summary>
        /// Analyzes the timing result for the current sequences.
        /// </summary>
        public abstract void Analyze();

        /// <summary>
        /// Determines whether the specified device data sequence is a timing.
        /// </summary>
        /// <param name="timingName">Name of the timing.</param>
        /// <returns></returns>
        public CEventTimingDetail FindTiming(string timingName)
        {
            // Returns the first detail, in dictionary enumeration order, whose TimingName equals
            // the argument exactly, or null when none does. A detail with a null TimingName
            // throws.
            CEventTimingDetail result = null;
            if (m_timingsDetails != null && m_timingsDetails.Count > 0)
            {
                foreach (CEventTimingDetail sequence in m_timingsDetails.Values)
                {
                    if (sequence.TimingName.Equals(timingName))
                    {
                        result = sequence;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Determines whether the specified sequence contains the specified timing.
        /// </summary>
        /// <param name="timingName">Name of the timing.</param>
        /// <returns></returns>
        public CEventTimingDetail FindTimingContain(string timingName)
        {
            // Ordinal, case-sensitive substring match. An empty argument matches the first detail;
            // no match returns null.
            CEventTimingDetail result = null;
            if (m_timingsDetails != null && m_timingsDetails.Count > 0)
            {
                foreach (CEventTimingDetail sequence in m_timingsDetails.Values)
                {
                    if (sequence.TimingName.Contains(timingName))
                    {
                        result = sequence;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Determines whether the specified device data sequence is a timing.
        /// </summary>
        /// <param name="timingName">Name of the timing.</param>
        /// <returns></returns>
        public List<CEventTimingDetail> FindAllTimings(string timingName)
        {
            // Never returns null; with no match the list is empty.
            List<CEventTimingDetail> result = new List<CEventTimingDetail>();
            if (m_timingsDetails != null && m_timingsDetails.Count > 0)
            {
                foreach (CEventTimingDetail sequence in m_timingsDetails.Values)
                {
                    if (sequence.TimingName.Equals(timingName))
                    {
                        result.Add(sequence);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Round timing value.
        /// </summary>
        /// <param name="timingDetail">The timing details.</param>
        protected virtual void RoundTiming(CEventTimingDetail timingDetail)
        {
            // No rounding happens: the value is end minus start, clamped at zero. Example: start
            // 1,000 and end 3,500 give 2,500; start 3,500 and end 1,000 give 0.
            timingDetail.TimingValue = timingDetail.TimingEndValue - timingDetail.TimingStartValue;
            if (timingDetail.TimingValue < 0)
            {
                timingDetail.TimingValue = 0;
            }
        }

        /// <summary>
        /// Computes each detail's display value and appends it to the label. The label grows on
        /// every call, so calling this twice gives "name = v = v". TimingsDetails must not be null.
        /// </summary>
        public virtual void Finalyse()
        {
            foreach (var timingDetail in TimingsDetails.Values)
            {
                // Round Date
                RoundTiming(timingDetail);

                if (string.IsNullOrEmpty(timingDetail.TimingLabel))
                {
                    timingDetail.TimingLabel = timingDetail.TimingName;
                }

                // Thresholds are strict, so exactly 1e6 ns prints as "1,000 µs". Example:
                // 2,500,000 ns gives "2.5 ms"; 1,234,567,890 ns gives "1.235 s". Separators follow
                // the current culture. Any other unit prints the raw value followed by " clk".
                if (DateUnit == CConfigurationFlags.EEventDateUnit.Internal)
                {
                    // ns
                    if (timingDetail.TimingValue > 1e9)
                    {
                        timingDetail.TimingValueString = (timingDetail.TimingValue / 1e9).ToString("#,##0.###") + " s";
                    }
                    else if (timingDetail.TimingValue > 1e6)
                    {
                        timingDetail.TimingValueString = (timingDetail.TimingValue / 1e6).ToString("#,##0.###") + " ms";
                    }
                    else if (timingDetail.TimingValue > 1e3)
                    {
                        timingDetail.TimingValueString = (timingDetail.TimingValue / 1e3).ToString("#,##0.###") + " \xb5s";
                    }
                    else
                    {
                        timingDetail.TimingValueString = timingDetail.TimingValue.ToString("#,##0.###") + " ns";
                    }
                }
                else
                {
                    // mc
                    timingDetail.TimingValueString = timingDetail.TimingValue.ToString() + " clk";
                }

                // An empty label was replaced by TimingName above, so the result reads "name =
                // value".
                timingDetail.TimingLabel = timingDetail.TimingLabel + " = " + timingDetail.TimingValueString;
            }
        }
        #endregion


        #region ISerializable Membres

        /// <summary>
        /// Gets the object data.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("TimingName", m_timingName);
            info.AddValue("TimingStatus", m_timingStatus);
            info.AddValue("TimingShortLabel", m_timingShortLabel);
            info.AddValue("TimingLabel", m_timingLabel);
            info.AddValue("DateUnit", m_dateUnit);
            // A null dictionary is written as two null lists, which the serialization constructor
            // reads back as an empty dictionary.
            if (null == m_timingsDetails)
            {
                info.AddValue("TimingsDetailKeys", null);
                info.AddValue("TimingsDetailValues", null);
            }
            else
            {
                // Keys and values are both taken by enumerating the same unchanged dictionary, so
                // their order matches index by index.
                info.AddValue("TimingsDetailKeys", m_timingsDetails.Keys.ToList());
                List<CEventTimingDetail> details = new List<CEventTimingDetail>();
                foreach (string key in m_timingsDetails.Keys)
                {
                    details.Add(m_timingsDetails[key]);
                }
                info.AddValue("TimingsDetailValues", details);
            }
        }
        #endregion
    }
}
