using DecodeUtils.XML;
using System;
using System.Xml.Serialization;

namespace DecodeUtils.Events
{
    /// <summary>
    /// Gives detailled information about a timing.
    /// </summary>
    [Serializable()]
    public class CEventTimingDetail
    {
        #region Properties
        /// <summary>
        /// Gets or sets the standard min value.
        /// </summary>
        /// <value>The standard min value.</value>
        public long? StandardMinValue { get; set; }

        /// <summary>
        /// Gets or sets the standard max value.
        /// </summary>
        /// <value>The standard max value.</value>
        public long? StandardMaxValue { get; set; }

        /// <summary>
        /// Gets or sets the standard tolerance.
        /// </summary>
        /// <value>The standard tolerance.</value>
        public long? StandardTolerance { get; set; }

        /// <summary>
        /// Gets or sets the device standard tolerance.
        /// </summary>
        /// <value>The device tolerance.</value>
        public long? DeviceTolerance { get; set; }


        /// <summary>
        /// Gets or sets the name of the timing.
        /// </summary>
        /// <value>The name of the timing.</value>
        public string TimingName { get; set; }

        /// <summary>
        /// Gets or sets the timing label.
        /// </summary>
        /// <value>The timing label.</value>
        public string TimingLabel { get; set; }

        /// <summary>
        /// Gets or sets the timing status detail.
        /// </summary>
        /// <value>The timing status detail.</value>
        public string TimingStatusDetail { get; set; }

        /// <summary>
        /// Gets or sets the timing value.
        /// </summary>
        /// <value>The timing value.</value>
        public double TimingValue { get; set; }

        /// <summary>
        /// Gets or sets the timing value string.
        /// </summary>
        /// <value>The timing value string.</value>
        public string TimingValueString { get; set; }

        /// <summary>
        /// Gets or sets the Timing Start Value.
        /// </summary>
        /// <value>The Timing Start Value.</value>
        public double TimingStartValue { get; set; }

        /// <summary>
        /// Backing field, so that the constructors and CopyFields can set the end value without
        /// marking the detail completed.
        /// </summary>
        double _timingEndValue;
        /// <summary>
        /// Gets or sets the Timing End Value.
        /// Internal: Set Completed = true if value is modified
        /// </summary>
        /// <value>The Timing End Value.</value>
        public double TimingEndValue
        {
            get { return _timingEndValue; }
            // Any assignment marks the detail completed, even one that stores the value already
            // held or zero.
            set { _timingEndValue = value; Completed = true;}
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="CEventTimingDetail"/> is completed.
        /// </summary>
        /// <value><c>true</c> if completed; otherwise, <c>false</c>.</value>
        public bool Completed { get; set; }


        /// <summary>
        /// Gets or sets the timing detail linked object.
        /// </summary>
        /// <value>The timing detail linked object.</value>
        [XmlIgnore()]
        public CEventTimingDetailLinkedObject TimingDetailLinkedObject { get; set; }

        /// <summary>
        /// XML output goes through this wrapper because TimingDetailLinkedObject is ignored. With
        /// no linked object the getter returns null and no element is written.
        /// </summary>
        [XmlElement("TimingDetailLinkedObject")]
        public CEventTimingDetailLinkedObjectSerializer XmlTimingDetailLinkedObject
        {
            get
            {
                if (TimingDetailLinkedObject != null)
                {
                    return new CEventTimingDetailLinkedObjectSerializer(TimingDetailLinkedObject);
                }
                return null;
            }
            set
            {
                // Expects a non-null wrapper; a null value throws NullReferenceException.
                TimingDetailLinkedObject = value.TimingDetailLinkedObject;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="CEventTimingDetail"/> class.
        /// </summary>
        public CEventTimingDetail()
        {
            TimingName = string.Empty;
            TimingStatusDetail = string.Empty;
            TimingLabel = string.Empty;
            TimingValue = 0d;
            // The value string starts as "0.0" rather than empty until Finalyse replaces it.
            TimingValueString = "0.0";
            TimingStartValue = 0d;
            _timingEndValue = 0d;
            TimingDetailLinkedObject = null;
            StandardMinValue = null;
            StandardMaxValue = null;
            StandardTolerance = null;
            DeviceTolerance = null;
            Completed = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CEventTimingDetail"/> class.
        /// Make a shallow copy.
        /// </summary>
        /// <param name="timingDetail">The timing detail to copy.</param>
        public CEventTimingDetail(CEventTimingDetail timingDetail)
            : this()
        {
            CopyFields(timingDetail);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CEventTimingDetail"/> class.
        /// </summary>
        /// <param name="timingName">Name of the timing.</param>
        public CEventTimingDetail(string timingName)
        {
            // Does not chain to the parameterless constructor: labels, status detail and value
            // string stay null and Completed stays false.
            this.TimingName = timingName;
        }


        /// <summary>
        /// Copies the fields.
        /// </summary>
        /// <param name="timingDetail">The timing detail.</param>
        protected virtual void CopyFields(CEventTimingDetail timingDetail)
        {
            if (timingDetail == null)
            {
                return;
            }
            TimingName = timingDetail.TimingName;
            TimingStatusDetail = timingDetail.TimingStatusDetail;
            TimingLabel = timingDetail.TimingLabel;
            TimingValue = timingDetail.TimingValue;
            TimingValueString = timingDetail.TimingValueString;
            TimingStartValue = timingDetail.TimingStartValue;
            // The end value goes to the backing field so that Completed comes from the source
            // below instead of being forced to true.
            _timingEndValue = timingDetail.TimingEndValue;
            StandardMinValue = timingDetail.StandardMinValue;
            StandardMaxValue = timingDetail.StandardMaxValue;
            StandardTolerance = timingDetail.StandardTolerance;
            DeviceTolerance = timingDetail.DeviceTolerance;
            Completed = timingDetail.Completed;
            TimingDetailLinkedObject = timingDetail.TimingDetailLinkedObject;
        }
        #endregion
    }
}
