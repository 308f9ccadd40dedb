using DecodeUtils.DecStateMng;

namespace DecodeUtils
{
    /// <summary>
    /// Utilities common to all manipulations
    /// </summary>
    public class CUtil
    {
        /// <summary>
        /// Special messages kept for internal use only.
        /// </summary>
        public enum ESpecialMessage
        {
            /// <summary>
            /// Mark the end of the process of decoding
            /// </summary>
            END_OF_DECODING = 0,


            /// <summary>
            /// Mark the request to free the children events
            /// </summary>
            FREE_CHILDREN = 1
        }

        /// <summary>
        /// These are shared sizing constants read by other code. Changing them affects every user.
        /// </summary>
        public const int EVENT_TAB_SIZE = 1024;
        public const int INITIAL_QUEUE_CAPACITY = 256;
    }
}
