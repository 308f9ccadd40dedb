using System;

namespace DecodeUtils.DecStateMng
{
    /// <summary>
    /// Holds the encoded data that will be cached.
    /// </summary>
    public class MPCacheData
    {
        /// <summary>
        /// Holds the encoded data.
        /// </summary>
        public Object Data;

        /// <summary>
        /// Indicates that the event that has been encapsulated is a event block.
        /// </summary>
        public bool IsBlock = true;
    }
}
