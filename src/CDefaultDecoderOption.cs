using MPModel.Enums;

namespace DecodeUtils
{
    /// <summary>
    /// Contains all the decoding options as public properties
    /// </summary>
    public class CDefaultDecoderOption : CDecoderOptions
    {
        /// <summary>
        /// Leaves every option at its default: null collections, false flags, zero counts.
        /// </summary>
        public CDefaultDecoderOption()
            : base()
        {

        }

        public CDefaultDecoderOption(CDecoderOptions toClone)
            : base(toClone)
        {

        }

        /// <summary>
        /// Clone into CDefaultDecoderOption
        /// </summary>
        /// <returns>An equal CDefaultDecoderOption</returns>
        public override CDecoderOptions Clone()
        {
            // Returns a new CDefaultDecoderOption built from this one, whatever derived type the
            // source was.
            return new CDefaultDecoderOption(this);
        }
    }
}
