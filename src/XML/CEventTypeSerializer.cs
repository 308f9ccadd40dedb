/*
 * Carries a CEventType, or any subclass, through XML inside a wrapper element. Writing stores the
 * runtime type's assembly-qualified name in a "type" attribute and the object as the wrapper's
 * child; reading uses that name to choose the XmlSerializer, so a subclass comes back as that
 * subclass.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace DecodeUtils.XML
{
    public class CEventTypeSerializer : IXmlSerializable
    {
        private CEventType m_eventType;

        public CEventTypeSerializer()
        {
        }

        public CEventTypeSerializer(CEventType eventType)
        {
            m_eventType = eventType;
        }

        public CEventType EventType
        {
            get { return m_eventType; }
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads "type" before entering the wrapper element. Falls back to CEventType when the name
        /// is missing, does not resolve or names no CEventType.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            Type wrappedType = Type.GetType(reader.GetAttribute("type") ?? string.Empty);

            if (wrappedType == null || !typeof(CEventType).IsAssignableFrom(wrappedType))
            {
                wrappedType = typeof(CEventType);
            }

            reader.ReadStartElement();

            // Built for the resolved type, so it expects the child element that WriteXml produced
            // for that same type.
            XmlSerializer serializer = new XmlSerializer(wrappedType);
            m_eventType = (CEventType)serializer.Deserialize(reader);

            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            // Throws if m_eventType is null; build the wrapper with an object before writing.
            writer.WriteAttributeString("type", m_eventType.GetType().AssemblyQualifiedName);

            XmlSerializer serializer = new XmlSerializer(m_eventType.GetType());
            serializer.Serialize(writer, m_eventType);
        }
    }
}
