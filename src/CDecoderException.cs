using System;

namespace DecodeUtils
{
    /// <summary>
    /// The type of exception thrown during a decoding occured
    /// </summary>
    public class CDecoderException : Exception
    {
        private int m_errorCode;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CDecoderException"/> class
        /// </summary>
        /// <param name="message">A detailed message about what has throwned the exception</param>
        public CDecoderException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CDecoderException"/> class
        /// </summary>
        /// <param name="message">A detailed message about what has throwned the exception</param>
        /// <param name="innerException">An inner normalized exception</param>
        public CDecoderException(string message, System.Exception innerException)
            : this(message, innerException, EDecoderError.UNKNOWN_ERROR)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CDecoderException"/> class
        /// </summary>
        /// <param name="message">A detailed message about what has throwned the exception</param>
        /// <param name="eerror">A normalized error type</param>
        public CDecoderException(string message, EDecoderError eerror)
            : this(message, null, eerror)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CDecoderException"/> class
        /// </summary>
        /// <param name="message">A detailed message about what has throwned the exception</param>
        /// <param name="innerException">An inner normalized exception</param>
        /// <param name="eerror">A normalized error type</param>
        public CDecoderException(string message, System.Exception innerException, EDecoderError eerror)
            : base(message, innerException)
        {
            // The enum is stored as a plain int, so ErrorCode returns the numeric value and
            // callers compare against the cast enum. An undefined enum value passes through
            // unchanged.
            m_errorCode = (int) eerror;
        }

        #endregion Constructors

        #region Errors

        /// <summary>
        /// Error types, used to normalized the error code
        /// </summary>
        public enum EDecoderError
        {
            UNKNOWN_ERROR = 0,

            /// <summary>
            /// The hex value sits beside UNKNOWN_ERROR = 0, so a zero ErrorCode always means no
            /// specific type was given.
            /// </summary>
            EMPTY_TRACE = 0x00000001
        }

        #endregion Errors

        #region Properties
        /// <summary>
        /// Gets the error code indicating the type of exception
        /// </summary>
        public int ErrorCode
        {
            // Read-only. The error type can only be set through a constructor.
            get
            {
                return m_errorCode;
            }
        }

        #endregion Properties
    }
}
