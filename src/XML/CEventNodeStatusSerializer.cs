using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using DecodeUtils.Events;

namespace DecodeUtils.XML
{
    /// <summary>
    /// Wraps a CEventNodeStatus so that its runtime subtype survives an XML round trip. The
    /// assembly-qualified type name is stored in a "type" attribute on the wrapper element, and the
    /// object itself as a child element.
    /// </summary>
    public class CEventNodeStatusSerializer : IXmlSerializable
    {
        private CEventNodeStatus m_eventNodeStatus;

        public CEventNodeStatusSerializer()
        {
        }

        public CEventNodeStatusSerializer(CEventNodeStatus eventStatus)
        {
            m_eventNodeStatus = eventStatus;
        }

        public CEventNodeStatus EventNodeStatus
        {
            get { return m_eventNodeStatus; }
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the "type" attribute before ReadStartElement, because attributes belong to the
        /// wrapper element and cannot be read once the reader has moved inside it. If the type is
        /// missing, cannot be resolved or is no CEventNodeStatus, the object is read as the base
        /// CEventNodeStatus.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            Type eventStatusType = Type.GetType(reader.GetAttribute("type") ?? string.Empty);

            if (eventStatusType == null || !typeof(CEventNodeStatus).IsAssignableFrom(eventStatusType))
            {
                eventStatusType = typeof (CEventNodeStatus);
            }

            reader.ReadStartElement();

            XmlSerializer serializer = new XmlSerializer(eventStatusType);
            m_eventNodeStatus = (CEventNodeStatus)serializer.Deserialize(reader);

            // Consumes the wrapper's end tag so the outer reader resumes after this element.
            reader.ReadEndElement();
        }

        /// <summary>
        /// The writer is already inside the wrapper element, so the attribute has to be written
        /// before any child content. A serializer built for the runtime type writes the subtype's
        /// own members.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("type", m_eventNodeStatus.GetType().AssemblyQualifiedName);

            XmlSerializer serializer = new XmlSerializer(m_eventNodeStatus.GetType());
            serializer.Serialize(writer, m_eventNodeStatus);
        }
    }
}
