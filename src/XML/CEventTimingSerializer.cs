using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using DecodeUtils.Events;

namespace DecodeUtils.XML
{
    /// <summary>
    /// Wraps a CEventTiming so that its runtime subtype survives XML. The assembly-qualified name
    /// is stored in the "type" attribute and the object in a child element.
    /// </summary>
    public class CEventTimingSerializer : IXmlSerializable
    {
        private CEventTiming m_eventTiming;

        public CEventTimingSerializer()
        {
        }

        public CEventTimingSerializer(CEventTiming eventType)
        {
            m_eventTiming = eventType;
        }

        public CEventTiming EventTiming
        {
            get { return m_eventTiming; }
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The "type" attribute must be read while the reader is still positioned on the wrapper
        /// element. A missing or unresolvable type, or one that is no CEventTiming, falls back to
        /// CEventTiming.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            Type wrappedType = Type.GetType(reader.GetAttribute("type") ?? string.Empty);

            if (wrappedType == null || !typeof(CEventTiming).IsAssignableFrom(wrappedType))
            {
                wrappedType = typeof(CEventTiming);
            }

            reader.ReadStartElement();

            XmlSerializer serializer = new XmlSerializer(wrappedType);
            m_eventTiming = (CEventTiming)serializer.Deserialize(reader);

            reader.ReadEndElement();
        }

        /// <summary>
        /// The attribute comes first, because no attribute can follow child content. Serializing
        /// with the runtime type keeps the subtype's members.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("type", m_eventTiming.GetType().AssemblyQualifiedName);

            XmlSerializer serializer = new XmlSerializer(m_eventTiming.GetType());
            serializer.Serialize(writer, m_eventTiming);
        }
    }
}
