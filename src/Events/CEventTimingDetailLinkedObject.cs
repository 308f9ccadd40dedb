using MPModel.Enums;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace DecodeUtils.Events
{
    /// <summary>
    /// Object linked to a timing detail.
    /// </summary>
    [Serializable()]
    public class CEventTimingDetailLinkedObject : ISerializable
    {

        /// <summary>
        /// The attribute does not decide what is stored here, because GetObjectData writes this
        /// field itself as an int.
        /// </summary>
        [NonSerialized]
        public ELogType AssociatedType;

        /// <summary>
        /// Initializes a new instance of the <see cref="CEventTimingDetailLinkedObject"/> class.
        /// </summary>
        public CEventTimingDetailLinkedObject()
        {
            LinkedTimingValue = 0d;
            LinkedTimingMessage = string.Empty;
            AssociatedType = default(ELogType);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CEventTimingDetailLinkedObject"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="ctxt">The CTXT.</param>
        public CEventTimingDetailLinkedObject(SerializationInfo info, StreamingContext ctxt)
        {
            LinkedTimingValue = (double)info.GetValue("LinkedTimingValue", typeof(double));
            LinkedTimingMessage = (string)info.GetValue("LinkedTimingMessage", typeof(string));
            // Read as an int under the key GetObjectData writes, then cast; a number that is not a
            // defined ELogType member is kept as is.
            int type_int = (int)info.GetValue("AssociatedType_int", typeof(int));
            AssociatedType = (ELogType)type_int;
        }

        /// <summary>
        /// Gets or sets the linked timing value.
        /// Tick number of the timing.
        /// </summary>
        /// <value>The linked timing value.</value>
        public double LinkedTimingValue { get; set; }

        /// <summary>
        /// Gets or sets the linked timing message.
        /// </summary>
        /// <value>The linked timing message.</value>
        public string LinkedTimingMessage { get; set; }

        /// <summary>
        /// Gets the object data.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Key names must match those read by the serialization constructor, or deserialization
            // throws SerializationException.
            info.AddValue("LinkedTimingValue", LinkedTimingValue);
            info.AddValue("LinkedTimingMessage", LinkedTimingMessage);
            info.AddValue("AssociatedType_int", (int)AssociatedType);
        }
    }
}
