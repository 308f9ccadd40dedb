using DecodeUtils.Enums;
using System;
using System.Collections.Generic;

namespace DecodeUtils.Events
{
    /// <summary>
    /// A batch of events from one decoder. A NumberOfBlock of -1 marks the final block of a stream.
    /// </summary>
    [Serializable]
    public class CEventBlock : ICloneable<CEventBlock>
    {
        public bool IsLastBlock
        {
            get
            {
                return this.NumberOfBlock == -1;
            }
        }

        /// <summary>
        /// NumberOfBlock starts at 0, so a new block is not a last block.
        /// </summary>
        public CEventBlock()
        {
            EventList = new List<CEventBase>();
            BlockType = EDecoderType.UNKNOWN;
            CardEmulation = false;
        }

        /// <summary>
        /// Return an instance of the class <see cref="CEventBlock"/> with NumberOfBlocks == -1.
        /// </summary>
        /// <param name="decoderName">The name of the decoder</param>
        /// <param name="machineIdentifier">The machine identifier</param>
        /// <returns></returns>
        public static CEventBlock CreateLastBlock(string decoderName = null, string machineIdentifier = null)
        {
            return new CEventBlock()
            {
                NumberOfBlock = -1,
                DecoderName = decoderName,
                MachineIdentifier = machineIdentifier
            };
        }

        /// <summary>
        /// This constructor does not chain to the parameterless one. A null source therefore leaves
        /// EventList null and BlockType at its enum default rather than UNKNOWN.
        /// </summary>
        public CEventBlock(CEventBlock ceventBlock)
        {
            if (ceventBlock == null)
                return;

            if (ceventBlock.EventList != null && ceventBlock.EventList.Count > 0)
            {
                // The list is new but holds the same event objects, so a change made through
                // either block's list alone stays local, while changes to an event are seen by
                // both.
                EventList = new List<CEventBase>(ceventBlock.EventList);
            }
            else
                EventList = new List<CEventBase>();

            NumberOfBlock = ceventBlock.NumberOfBlock;
            DecoderName = ceventBlock.DecoderName;
            BlockType = ceventBlock.BlockType;
            this.MachineIdentifier = ceventBlock.MachineIdentifier;
            this.ModuleIdentifier = ceventBlock.ModuleIdentifier;
            this.CardEmulation = ceventBlock.CardEmulation;
            this.Thresholds = ceventBlock.Thresholds;
            this.LineName = ceventBlock.LineName;
        }

        /// <summary>
        /// The list of events in the block
        /// </summary>
        public List<CEventBase> EventList { get; set; }

        /// <summary>
        /// The number of the current block
        /// </summary>
        public int NumberOfBlock { get; set; }

        /// <summary>
        /// The name of the decoder which already retrieve the events
        /// </summary>
        public string DecoderName { get; set; }

        /// <summary>
        /// The type of the decoder
        /// </summary>
        public EDecoderType BlockType { get; set; }

        /// <summary>
        /// The machine identifier
        /// </summary>
        public string MachineIdentifier { get; set; }

        /// <summary>
        /// The module identifier, this allows to know from wich probe/daughter
        /// the edblock has been retreieve
        /// </summary>
        public string ModuleIdentifier { get; set; }

        /// <summary>
        /// Is card emulation
        /// </summary>
        public bool CardEmulation { get; set; }

        /// <summary>
        /// The name of the line which contain the events
        /// </summary>
        public string LineName { get; set; }

        /// <summary>
        /// The bitset containing the fault making this block invalid. May be null.
        /// </summary>
        public int? Thresholds { get; set; }

        /// <summary>
        /// Return True if the date unit is nanosecond or if there is no event to check
        /// </summary>
        /// <returns></returns>
        public bool DateUnitIsNs()
        {
            // Only the first event decides. An empty list or a null first event counts as ns.
            if (this.EventList == null || this.EventList.Count <= 0)
                return true;

            if (this.EventList[0] == null)
                return true;

            if (this.EventList[0].DateUnit == CConfigurationFlags.EEventDateUnit.Internal)
                return true;

            return false;
        }

        /// <summary>
        /// Clone an EDblock
        /// </summary>
        /// <returns>An instance of the class CEventBlock corresponding to the clone of the current block.</returns>
        public CEventBlock Clone()
        {
            // A shallow copy, as in the copy constructor: the events themselves are shared.
            return new CEventBlock(this);
        }
    }
}
