/*
 * Wraps a CEventTimingDetailLinkedObject for XML so its concrete subclass survives a round trip.
 * WriteXml records the runtime type's assembly-qualified name in a "type" attribute on the wrapper
 * element and serializes the object as its child. ReadXml resolves that name, builds an
 * XmlSerializer for it and reads the child back into the field that the property exposes.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using DecodeUtils.Events;

namespace DecodeUtils.XML
{
    public class CEventTimingDetailLinkedObjectSerializer : IXmlSerializable
    {
        private CEventTimingDetailLinkedObject m_linkedObject;

        public CEventTimingDetailLinkedObjectSerializer()
        {
        }

        public CEventTimingDetailLinkedObjectSerializer(CEventTimingDetailLinkedObject linkedObject)
        {
            m_linkedObject = linkedObject;
        }

        public CEventTimingDetailLinkedObject TimingDetailLinkedObject
        {
            get { return m_linkedObject; }
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads "type" while still on the wrapper element, then deserializes the child. When the
        /// name is missing, cannot be resolved or is no CEventTimingDetailLinkedObject, it falls back
        /// to the base CEventTimingDetailLinkedObject.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            Type wrappedType = Type.GetType(reader.GetAttribute("type") ?? string.Empty);

            if (wrappedType == null || !typeof(CEventTimingDetailLinkedObject).IsAssignableFrom(wrappedType))
            {
                wrappedType = typeof(CEventTimingDetailLinkedObject);
            }

            reader.ReadStartElement();

            XmlSerializer serializer = new XmlSerializer(wrappedType);
            m_linkedObject = (CEventTimingDetailLinkedObject)serializer.Deserialize(reader);

            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            // Must come before the child element, because an XmlWriter accepts attributes only
            // while the start tag is open. Throws if the field is null, since GetType is called on
            // it.
            writer.WriteAttributeString("type", m_linkedObject.GetType().AssemblyQualifiedName);

            XmlSerializer serializer = new XmlSerializer(m_linkedObject.GetType());
            serializer.Serialize(writer, m_linkedObject);
        }
    }
}
