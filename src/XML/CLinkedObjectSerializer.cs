/*
 * Carries a CLinkedObject, or any subclass, through XML inside a wrapper element. Writing puts the
 * runtime type's assembly-qualified name in a "type" attribute and the object as the only child;
 * reading resolves that name to pick the XmlSerializer and stores the result, which LinkedObject
 * then returns.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using DecodeUtils.Events;

namespace DecodeUtils.XML
{
    public class CLinkedObjectSerializer : IXmlSerializable
    {
        private CLinkedObject m_linkedObject;

        public CLinkedObjectSerializer()
        {
        }

        public CLinkedObjectSerializer(CLinkedObject linkedObject)
        {
            m_linkedObject = linkedObject;
        }

        public CLinkedObject LinkedObject
        {
            get { return m_linkedObject; }
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The attribute is read before ReadStartElement moves inside the wrapper. A missing or
        /// unresolved name, or one that names no CLinkedObject, falls back to the base CLinkedObject.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            Type wrappedType = Type.GetType(reader.GetAttribute("type") ?? string.Empty);

            // IsAssignableFrom accepts CLinkedObject itself or any subclass; any other type named
            // in the attribute is ignored rather than instantiated.
            if (wrappedType == null || !typeof(CLinkedObject).IsAssignableFrom(wrappedType))
            {
                wrappedType = typeof(CLinkedObject);
            }

            reader.ReadStartElement();

            XmlSerializer serializer = new XmlSerializer(wrappedType);
            m_linkedObject = (CLinkedObject)serializer.Deserialize(reader);

            // Leaves the reader past the wrapper's end tag, positioned for the next sibling, as an
            // IXmlSerializable reader must.
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("type", m_linkedObject.GetType().AssemblyQualifiedName);

            XmlSerializer serializer = new XmlSerializer(m_linkedObject.GetType());
            serializer.Serialize(writer, m_linkedObject);
        }
    }
}
