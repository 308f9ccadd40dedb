using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace DecodeUtils
{
    /// <summary>
    /// Serializes and deserializes objects of type TSerialize to and from XML.
    /// </summary>
    public class XmlSerializer<TSerialize>
    {
        #region Properties

        /// <summary>
        /// Gets or sets the serializer used to deserialize the XML configuration file
        /// </summary>
        private XmlSerializer Serializer
        {
            get;
            set;
        }

        #endregion Properties

        #region Constructors

        public XmlSerializer()
        {
            // The serializer for the type is built once here and reused by every call.
            Serializer = new XmlSerializer(typeof(TSerialize));
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Serialize to the stream an object
        /// </summary>
        /// <param name="stream">The stream used to write what is serialise</param>
        /// <param name="toSerialize">The object that should be serialised</param>
        public void Serialize(System.IO.Stream stream, TSerialize toSerialize)
        {
            Serializer.Serialize(stream, toSerialize);
        }

        /// <summary>
        /// Serialize to the file an object
        /// </summary>
        /// <param name="writer">The file or stream used to write what is serialise</param>
        /// <param name="toSerialize">The object that should be serialised</param>
        public void Serialize(System.IO.TextWriter writer, TSerialize toSerialize)
        {
            Serializer.Serialize(writer, toSerialize);
        }

        /// <summary>
        /// Serialize to the xml writer an object
        /// </summary>
        /// <param name="writer">The xml writer used to write what is serialise</param>
        /// <param name="toSerialize">The object that should be serialised</param>
        public void Serialize(System.Xml.XmlWriter writer, TSerialize toSerialize)
        {
            Serializer.Serialize(writer, toSerialize);
        }

        /// <summary>
        /// Serialize to a file an object
        /// </summary>
        /// <param name="filePath">The path of the file to write what is serialise</param>
        /// <param name="toSerialize">The object that should be serialised</param>
        public void Serialize(string filePath, TSerialize toSerialize)
        {
            // File.Create overwrites an existing file.
            using (FileStream fs = File.Create(filePath))
            {
                Serializer.Serialize(fs, toSerialize);
            }
        }

        /// <summary>
        /// Deserialize the object from a file
        /// </summary>
        /// <param name="filePath">The path of the file to read what is serialise</param>
        /// <returns>An object of type Object Deserialized by the parser, you should cast it into your own object</returns>
        public TSerialize Deserialize(string filePath)
        {
            using (FileStream fs = File.OpenRead(filePath))
            using (XmlReader reader = XmlReader.Create(fs, CreateSafeReaderSettings()))
            {
                return (TSerialize)Serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Deserialize the object from a stream
        /// </summary>
        /// <param name="stream">The stream used to read what is serialise</param>
        /// <returns>An object of type Object Deserialized by the parser, you should cast it into your own object</returns>
        public TSerialize Deserialize(System.IO.Stream stream)
        {
            // XmlReaderSettings.CloseInput defaults to false, so disposing the reader leaves the
            // caller's stream open.
            using (XmlReader reader = XmlReader.Create(stream, CreateSafeReaderSettings()))
            {
                return (TSerialize)Serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Deserialize the object from a file or textreader
        /// </summary>
        /// <param name="reader">The file or stream used to read what is serialise</param>
        /// <returns>An object of type Object Deserialized by the parser, you should cast it into your own object</returns>
        public TSerialize Deserialize(System.IO.TextReader reader)
        {
            using (XmlReader xmlReader = XmlReader.Create(reader, CreateSafeReaderSettings()))
            {
                return (TSerialize)Serializer.Deserialize(xmlReader);
            }
        }

        /// <summary>
        /// Deserialize the object from a xml reader
        /// </summary>
        /// <param name="reader">The xml reader used to read what is serialise</param>
        /// <returns>An object of type Object Deserialized by the parser, you should cast it into your own object</returns>
        public TSerialize Deserialize(System.Xml.XmlReader reader)
        {
            // The caller's reader is used as it is, so the DTD restrictions of the other overloads
            // do not apply here.
            return (TSerialize)Serializer.Deserialize(reader);
        }

        /// <summary>
        /// Deserialize the object from a stream with a custom event handler
        /// </summary>
        /// <param name="reader">The xml reader used to read what is serialise</param>
        /// <param name="events">The custom handler to handle the deserialization</param>
        /// <returns>An object of type Object Deserialized by the parser, you should cast it into your own object</returns>
        public TSerialize Deserialize(XmlReader reader, XmlDeserializationEvents events)
        {
            return (TSerialize)Serializer.Deserialize(reader, events);
        }

        /// <summary>
        /// Deserialize the object from a stream with a custom encoding style
        /// </summary>
        /// <param name="reader">The xml reader used to read what is serialise</param>
        /// <param name="encodingStyle">The custom encoding style</param>
        /// <returns>An object of type Object Deserialized by the parser, you should cast it into your own object</returns>
        public TSerialize Deserialize(System.Xml.XmlReader reader, string encodingStyle)
        {
            return (TSerialize)Serializer.Deserialize(reader, encodingStyle);
        }

        #endregion Public Methods

        #region Private Methods

        private static XmlReaderSettings CreateSafeReaderSettings()
        {
            // A document containing a DOCTYPE throws XmlException, and no external entity or
            // schema is fetched.
            return new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null
            };
        }

        #endregion Private Methods
    }
}
