using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace DecodeUtils.XML
{
    /// <summary>
    /// Wraps a CEventNodeType so that its runtime subtype survives XML. The assembly-qualified type
    /// name goes in the "type" attribute and the object goes in a child element.
    /// </summary>
    public class CEventNodeTypeSerializer : IXmlSerializable
    {
        private CEventNodeType m_eventNodeType;

        public CEventNodeTypeSerializer()
        {
        }

        public CEventNodeTypeSerializer(CEventNodeType eventType)
        {
            m_eventNodeType = eventType;
        }

        public CEventNodeType EventNodeType
        {
            get { return m_eventNodeType; }
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The attribute is read before ReadStartElement moves past the wrapper element. When the
        /// type is missing, cannot be resolved or is no CEventNodeType, reading falls back to the base
        /// CEventNodeType.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            Type wrappedType = Type.GetType(reader.GetAttribute("type") ?? string.Empty);

            if (wrappedType == null || !typeof(CEventNodeType).IsAssignableFrom(wrappedType))
            {
                wrappedType = typeof(CEventNodeType);
            }

            reader.ReadStartElement();

            XmlSerializer serializer = new XmlSerializer(wrappedType);
            m_eventNodeType = (CEventNodeType)serializer.Deserialize(reader);

            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes the "type" attribute ahead of the child content, then serializes the object using
        /// its runtime type.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("type", m_eventNodeType.GetType().AssemblyQualifiedName);

            XmlSerializer serializer = new XmlSerializer(m_eventNodeType.GetType());
            serializer.Serialize(writer, m_eventNodeType);
        }
    }
}
