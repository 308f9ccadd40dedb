using System.Collections.Generic;
using MPModel.Enums;

namespace DecodeUtils
{
    /// <summary>
    /// Abstract class storing all the decoder possible arguments for a decoding.
    /// </summary>
    public abstract class CDecoderOptions
    {
        #region Properties

        /// <summary>
        /// First return boolean saying that the triggers have been verified by the ViewerFrame
        /// </summary>
        public bool TriggerFound;

        /// <summary>
        /// Gets or sets the FrameFilter, which indicate the type of Frame to decode
        /// </summary>
        public Dictionary<string, bool> FrameFilter { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether decoding starting from trigger should be activated
        /// </summary>
        public bool ActivateFilter { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether decoding starting from frame should be activated
        /// </summary>
        public bool ActivateTrigger { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether decoding starting to some frame after last trigger should be activated
        /// </summary>
        public bool ActivateAfterFrame { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether decoding start once or repeatedly when the first trigger is found
        /// </summary>
        public bool SingleTrigger { get; set; }

        /// <summary>
        /// Gets or sets the number of frames to skip after trigger
        /// </summary>
        public int AfterFrameTrigger { get; set; }

        /// <summary>
        /// Gets or sets the number of frames to skip before trigger
        /// </summary>
        public int BeforeFrameTrigger { get; set; }

        /// <summary>
        /// Gets or sets the trigger condition
        /// </summary>
        public ETriggerCondition TriggerCondition { get; set; }

        /// <summary>
        /// Gets or sets the byte that are triggered
        /// </summary>
        public string ByteTrigger { get; set; }

        /// <summary>
        /// Gets or sets the mask indicating which bits of the byte triggered are not compared
        /// </summary>
        public string MaskTrigger { get; set; }

        /// <summary>
        /// Gets or sets the errors that will trigger the decoding at the parsing stage
        /// </summary>
        public List<string> ErrorTrigger { get; set; }

        /// <summary>
        /// Gets or sets the fields that will trigger the decoding at the parsing stage
        /// </summary>
        public List<string> FieldTrigger { get; set; }

        public List<string> DetectionFrameTrigger { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Clones the CDecoderOptions
        /// </summary>
        /// <returns>An CDecoderOption identical to the original</returns>
        public abstract CDecoderOptions Clone();


        #endregion Methods

        #region Constructors
        /// <summary>
        /// Initializes the decoder options with default values
        /// </summary>
        protected CDecoderOptions()
        {

        }

        /// <summary>
        /// This is the copy constructor used by Clone. With a null source the options keep their
        /// default values. FrameFilter, ErrorTrigger, FieldTrigger and DetectionFrameTrigger are copied
        /// by reference, so the clone and the source share the same dictionary and lists, and editing
        /// their contents affects both.
        /// </summary>
        protected CDecoderOptions(CDecoderOptions toClone)
        {
            if (toClone == null)
            {
                return;
            }
            // This assigns the reference, not a new dictionary.
            FrameFilter = toClone.FrameFilter;
            ActivateFilter = toClone.ActivateFilter;
            ActivateTrigger = toClone.ActivateTrigger;
            ActivateAfterFrame = toClone.ActivateAfterFrame;
            SingleTrigger = toClone.SingleTrigger;
            AfterFrameTrigger = toClone.AfterFrameTrigger;
            BeforeFrameTrigger = toClone.BeforeFrameTrigger;
            TriggerCondition = toClone.TriggerCondition;
            ByteTrigger = toClone.ByteTrigger;
            MaskTrigger = toClone.MaskTrigger;
            ErrorTrigger = toClone.ErrorTrigger;
            FieldTrigger = toClone.FieldTrigger;
            DetectionFrameTrigger = toClone.DetectionFrameTrigger;
        }
        #endregion Constructors
    }
}
