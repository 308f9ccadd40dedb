using System;
using System.Runtime.Serialization;

namespace DecodeUtils.Events
{
    /// <summary>
    /// Object associated to a timing details.
    /// </summary>
    [Serializable()]
    public abstract class CLinkedObject : ISerializable
    {
        /// <summary>
        /// Clones the specified object.
        /// </summary>
        /// <returns></returns>
        public abstract CLinkedObject Clone();

        public CLinkedObject()
        {
        }

        public CLinkedObject(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>
        /// Writes nothing, and the serialization constructor reads nothing, so this base stores no
        /// state for a derived class.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }
    }
}
