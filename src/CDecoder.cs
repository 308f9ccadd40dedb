/*
 * Base class for a tree of decoders. Each node turns event blocks into decoded blocks through the
 * abstract Decode, then renumbers and renames them. It passes them to an output strategy and
 * enqueues them on a producer-consumer queue so that its matching children decode them in turn.
 * End of decoding travels down the tree as "last block" markers, which each node first enqueues to
 * itself and then to its children. Decoded blocks can also be written to a cache container
 * followed by an index of block positions and dates, and later replayed within a percentage window
 * of that date range. Mode flags, cache manager, cache file and segment are pushed down the tree
 * recursively, and InitBase and InitDecoder reset the state of each run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using DecodeUtils.DecStateMng;
using DecodeUtils.Enums;
using DecodeUtils.Events;
using MPCacheUtils.Interfaces;
using MPCacheUtils.SerUtils;
using MPModel.Tools;
using MPModel.Tools.Benchmark;
using System.Linq;

namespace DecodeUtils
{
    /// <summary>
    /// A node's children are the decoders it feeds, and its parent is the decoder that feeds it;
    /// both links are kept consistent by AddOutput, RemoveOutput and Clear.
    /// </summary>
    public abstract class CDecoder : IDecoder<CDecoder>, IDisposable, ITreeNode<CDecoder>, ITreeNode, ICloneable<CDecoder>
    {
        /// <summary>
        /// Static, so one value governs every decoder. SendToOutputs saves blocks to the cache only
        /// in the SendToOutputs mode, and the cache replay chooses its branch by this value.
        /// </summary>
        private static ECacheSaveMode _cacheSaveMode = ECacheSaveMode.SendToOutputs;
        /// <summary>
        /// Cache reads and writes go through this formatter, and the binder restricts which types a
        /// cache file may name when it is read back.
        /// </summary>
        private readonly BinaryFormatter _cacheFormatter = new BinaryFormatter { Binder = new CCacheBinder() };
        /// <summary>
        /// Children in insertion order, which is the order SendToOutputs walks them and the order
        /// GetOutputNames returns.
        /// </summary>
        private readonly List<CDecoder> _decoderOutputList;
        /// <summary>
        /// Only the ContinuousFlow setter writes this, and it only ever sets it to true.
        /// </summary>
        private bool _continuousFlow;
        /// <summary>
        /// Defaults to reading input and writing to outputs and the viewer; FindDecoderMode later
        /// adds or removes flags to match the cache and the children.
        /// </summary>
        private EDecoderModes _decoderMode = EDecoderModes.ModeFromInput | EDecoderModes.ModeToOutput | EDecoderModes.ModeToViewer;


        /// <summary>
        /// Sets the defaults that InitBase does not touch: no parent, no children, unknown type,
        /// NOT_STARTED, unknown protocol and a fresh exception list.
        /// </summary>
        protected CDecoder()
        {
            CacheType = ECacheType.CacheDecoder;
            IsLowLevelOnly = false;
            TimingAnalysisAvailable = false;
            IsContinousFlowActive = true;

            _depth = null;
            // SourceDeviceChanged is static, so the handler of every constructed decoder is
            // attached to it and keeps the instance reachable until DisposeManagedResources
            // detaches it.
            SourceDeviceChanged += CDecoder_SourceDeviceChanged;
            IsFullDuplex = false;
            _decoderOutputList = new List<CDecoder>();
            this.EventsList = new List<CEventBase>();
            ParentDecoder = null;
            IsSuperimposing = false;
            DecoderProtocol = EProtocol.None;
            AllowBurstMeasures = true;
            DecoderType = EDecoderType.UNKNOWN;
            DecoderState = EDecoderState.NOT_STARTED;
            ExceptionsList = new List<Exception>();
            StatsEnabled = false;

        }

        /// <summary>
        /// Runs on every decoder whenever any decoder raises SourceDeviceChanged, so one call to
        /// OnSourceDeviceChanged updates SourceDevice on all live instances; null args or a null
        /// device leave it unchanged.
        /// </summary>
        void CDecoder_SourceDeviceChanged(object sender, SourceDeviceChangeEventArgs e)
        {
            if (e == null || e.SpyDevice == null)
                return;

            this.SourceDevice = e.SpyDevice;
        }

        #region abstract methods

        /// <summary>
        /// Called by InitDecoder only when reinit is true.
        /// </summary>
        public abstract void Init();
        /// <summary>
        /// Called by ReceiveEvent and by the bulk Decode overloads; a null result means nothing is
        /// forwarded, and a result flagged IsLastBlock takes the end-of-decoding path in
        /// ReceiveEvent.
        /// </summary>
        public abstract CEventBlock Decode(CEventBlock eventBlock);

        public string Name
        {
            get { return DecoderName; }
        }

        #endregion

        #region properties

        /// <summary>
        /// A decoder is a root only while no parent has added it as an output.
        /// </summary>
        public bool IsRootNode
        {
            get { return ParentNode == null; }
        }

        /// <summary>
        /// Exposes the live child list, so callers see later AddOutput and RemoveOutput changes.
        /// </summary>
        public IEnumerable<CDecoder> ChildrenNodes
        {
            get { return _decoderOutputList; }
        }

        public CDecoder ParentNode
        {
            get { return ParentDecoder; }
        }

        private int? _depth;
        /// <summary>
        /// Computed once and cached: root 0, its child 1, a grandchild 2. AddOutput, RemoveOutput
        /// and Clear reset the cached value of the child they touch.
        /// </summary>
        public int Depth
        {
            get
            {
                if (_depth == null)
                {
                    _depth = IsRootNode ? 0 : (ParentNode.Depth + 1);
                }
                return _depth.Value;
            }
        }

        #endregion


        #region Event

        public event EventHandler DecodingAborted;

        /// <summary>
        /// Static event shared by all decoders; every instance handles it through the constructor
        /// subscription.
        /// </summary>
        public static event EventHandler<SourceDeviceChangeEventArgs> SourceDeviceChanged;

        #endregion

        #region Abstract poperties

        /// <summary>
        /// SetCacheManager assigns this on the whole subtree; LoadCacheData_CacheDecoder and
        /// SaveCacheData call it without a null check.
        /// </summary>
        public ICacheContainerManager CacheContainerManager { get; set; }

        public ECacheType CacheType { get; set; }

        public virtual SpyDevice SourceDevice { get; set; }

        /// <summary>
        /// Multithread management of the decoder chain - All decoders are producers and consommers
        /// </summary>
        public IProducerConsumerQueue ProducerConsumerQueue { get; set; }

        /// <summary>
        /// Private, and written only by AddOutput, RemoveOutput and Clear, so the parent link
        /// always matches the parent's output list.
        /// </summary>
        private CDecoder ParentDecoder { get; set; }

        public bool IsLowLevelOnly { get; set; }

        #endregion

        #region event

        /// <summary>
        /// Raised by ChangeState, and only when a handler is attached.
        /// </summary>
        public event EventHandler<CLoadingAdvancementEventArgs> StateChange;

        public event EventHandler<CUnlockDecoderEventArgs> UnlockDecoderChange;

        #endregion

        #region Protected properties


        /// <summary>
        /// Both counters are reset to zero whenever InputStream is assigned.
        /// </summary>
        protected long InputStreamLength;
        protected long InputStreamPosition;

        /// <summary>
        /// Emptied by InitBase at the start of each run.
        /// </summary>
        protected List<CEventBase> EventsList;

        protected EDecoderType DecoderType;

        /// <summary>
        /// When true, ReceiveEvent decodes blocks even if their type does not match DecoderType;
        /// FREE_CHILDREN sets it on the children and InitBase clears it.
        /// </summary>
        protected bool Eventflush;

        #endregion


        #region properties

        /// <summary>
        /// The constructor sets this to false, and no shown member sets it to true.
        /// </summary>
        public bool StatsEnabled { get; protected set; }

        /// <summary>
        /// Start of the replay window, as a percent of the event date range; it stays 0 until
        /// SetSegmentFromTo or SetCutValues changes it.
        /// </summary>
        public float FromPercent { get; protected set; }

        /// <summary>
        /// End of the replay window, as a percent. It starts at 0, so FindDecoderMode drops
        /// ModeToCache until this is set to 100 with FromPercent at 0.
        /// </summary>
        public float ToPercent { get; protected set; }

        public bool IsTraceGeneratedByACL1 { get; set; }

        /// <summary>
        /// Written only by SetCutValues.
        /// </summary>
        public double CutFrom { get; protected set; }

        public double CutTo { get; protected set; }

        /// <summary>
        /// Define evt's key which is used by the name's event.
        /// </summary>
        public string DecodedEventKey
        {
            // A plain auto-property; nothing else in the class reads or writes it.
            get;
            set;
        }

        public EProtocol DecoderProtocol
        {
            get;
            set;
        }
        /// <summary>
        /// Blocks counted by earlier runs. END_OF_DECODING adds EventDecodedCount to it, and the
        /// numbering of a last block continues from it.
        /// </summary>
        public int PreviousEventDecodedCount
        {
            get; set;
        }

        /// <summary>
        /// Blocks numbered in the current run by UpdateBlock; InitDecoder and END_OF_DECODING reset
        /// it to 0.
        /// </summary>
        protected int EventDecodedCount
        {
            get;
            set;
        }


        public string DecoderName
        {
            get;
            set;
        }

        /// <summary>
        /// Returns an empty string for a root, so a root's cache key starts with the separator.
        /// </summary>
        public string ParentDecoderName
        {
            get
            {
                if (ParentDecoder != null)
                    return ParentDecoder.DecoderName;

                return String.Empty;
            }
        }

        private string _entryFileName;
        /// <summary>
        /// While superimposing, the previous entry file name is kept in PreviousLogFile before it
        /// is replaced.
        /// </summary>
        public string EntryFileName
        {
            get
            {
                return _entryFileName;
            }
            set
            {
                if (IsSuperimposing) PreviousLogFile = _entryFileName;
                _entryFileName = value;
            }
        }

        protected string PreviousLogFile;

        private Stream _inputStream;
        /// <summary>
        /// Assigning a stream resets the length and position counters, so they always refer to the
        /// current stream.
        /// </summary>
        public Stream InputStream
        {
            get
            {
                return _inputStream;
            }
            set
            {
                _inputStream = value;
                InputStreamLength = 0;
                InputStreamPosition = 0;
            }
        }

        public string OutputFileName { get; set; }

        public bool IsFullDuplex { get; set; }

        private CEventToOutputsStrategy _eventToOutputStrategy;
        /// <summary>
        /// The decoder's name is copied into the strategy only at assignment time, so DecoderName
        /// should be set before the strategy is assigned.
        /// </summary>
        public CEventToOutputsStrategy EventToOutputStrategy
        {
            get
            {
                return _eventToOutputStrategy;
            }
            set
            {
                _eventToOutputStrategy = value;
                if (value == null) return;
                _eventToOutputStrategy.DecoderName = DecoderName;
            }
        }

        public bool AllowBurstMeasures { get; set; }

        public bool IsAborted { get; private set; }

        /// <summary>
        /// The setter ignores a value equal to the current one, so OnDecodingEnded runs once per
        /// transition into FINISHED, not on every assignment.
        /// </summary>
        public EDecoderState DecoderState
        {
            get
            {
                return _decoderState;
            }
            set
            {
                if (_decoderState == value)
                    return;

                _decoderState = value;


                // Only FINISHED has a side effect here; every other state is just stored.
                switch (value)
                {
                    case EDecoderState.FINISHED:
                        if (EventToOutputStrategy != null)
                        {
                            EventToOutputStrategy.OnDecodingEnded();
                        }
                        break;
                }

            }
        }

        /// <summary>
        /// Collects exceptions caught by SendToOutputs and ReceiveEvent instead of rethrowing them;
        /// InitBase clears it.
        /// </summary>
        public List<Exception> ExceptionsList
        {
            get;
            private set;
        }

        #endregion

        #region ACL


        public bool IsMp007 { get; set; }

        public bool ShowLowLevelInViewer { get; set; }
        #endregion

        #region CV

        public bool DisplayDecoder { get; set; }

        #endregion

        #region MPLOG

        public bool TimingAnalysisAvailable { get; set; }

        /// <summary>
        /// The setter works one way: true sets the backing flag, while false leaves it alone and
        /// turns off IsContinousFlowActive instead.
        /// </summary>
        public bool ContinuousFlow
        {
            get
            {
                return _continuousFlow;
            }
            set
            {
                if (value)
                    _continuousFlow = true;
                else
                    IsContinousFlowActive = false;
            }
        }

        //Used by the MPLOG decoder
        public bool IsContinousFlowActive { get; set; }

        /// <summary>
        /// Taken from the first block ReceiveEvent sees that carries a non-empty identifier; the
        /// last blocks created by EndDecoding, ReceiveEvent and the bulk Decode are stamped with
        /// it.
        /// </summary>
        private string _currentMachineIdentifier;


        #endregion

        #region Cache

        /// <summary>
        /// When true, the EntryFileName setter keeps the old file name in PreviousLogFile.
        /// </summary>
        public bool IsSuperimposing { get; set; }

        #endregion

        #region Options


        public CDecoderOptions DecoderOptions { get; set; }

        #endregion

        #region State change

        /// <summary>
        /// Set once EndDecoding has queued last blocks to the children, so a second end is not
        /// propagated; InitDecoder clears it.
        /// </summary>
        private bool _hasSentEndToChild;
        /// <summary>
        /// Ensures the output strategy receives only one last block per run; InitDecoder clears it.
        /// </summary>
        private bool _endBlockSent;

        /// <summary>
        /// Returns false when no handler is attached; otherwise it raises StateChange on the
        /// calling thread and returns true.
        /// </summary>
        public bool ChangeState(int newStateChange)
        {
            if (StateChange == null)
                return false;
            StateChange(this, new CLoadingAdvancementEventArgs(newStateChange));
            return true;
        }



        /// <summary>
        /// Permit the unlock of some decoders.
        /// </summary>
        /// <param name="newDecoderList"></param>
        public bool ChangeUnlockDecoder(List<string> newDecoderList)
        {
            // Returns false when no handler is attached; otherwise it raises UnlockDecoderChange
            // with the given list and returns true.
            if (UnlockDecoderChange == null)
                return false;
            UnlockDecoderChange(this, new CUnlockDecoderEventArgs(newDecoderList));

            return true;
        }
        #endregion

        #region decoder composition

        /// <summary>
        /// Returns the current decoder's outputs name
        /// </summary>
        /// <returns></returns>
        public List<string> GetOutputNames()
        {
            return _decoderOutputList.Select(decoderOutput => decoderOutput.DecoderName).ToList();
        }

        /// <summary>
        /// Indicates whether the current decoder has the given decoder name in the list.
        /// </summary>
        /// <param name="decoderName"></param>
        /// <returns></returns>
        public bool HasOutputInList(String decoderName)
        {
            // Uses exact, case-sensitive string equality on DecoderName.
            return _decoderOutputList.Any(decoder => decoder.DecoderName == decoderName);
        }

        /// <summary>
        /// Init of the decoders - Needed in case of composite decoders
        /// </summary>
        public virtual void InitBase()
        {
            // Resets the per-run lists, flags and the earlier-runs counter. The end flags and
            // EventDecodedCount are reset separately by InitDecoder.
            this.EventsList.Clear();
            PreviousEventDecodedCount = 0;
            IsAborted = false;
            this.ExceptionsList.Clear();
            this.DisplayDecoder = true;

            this.Eventflush = false;
        }

        /// <summary>
        /// Used in case of composite decoders. <br> CAUTION AUTO RECURSIVE </br>
        /// </summary>
        /// <param name="reinit"></param>
        public void InitDecoder(bool reinit)
        {
            // Clearing both end flags lets the next run send its end markers again. Setting
            // NOT_STARTED through the property triggers nothing, because only FINISHED has a side
            // effect.
            _hasSentEndToChild = false;
            _endBlockSent = false;
            this.DecoderState = EDecoderState.NOT_STARTED;
            if (reinit)
            {
                // Runs the subclass initialisation only when reinit is true, so InitDecoder(false)
                // resets the state without rebuilding the decoder.
                this.Init();
            }
            this.EventDecodedCount = 0;
        }

        /// <summary>
        /// Permit to abort the decoding
        /// </summary>
        public void Abort()
        {
            // In cache-writing mode, the partly written cache is truncated to zero length and
            // closed, and its key is then removed from the container manager, so no incomplete
            // cache is left behind.
            if (DecoderMode.HasFlag(EDecoderModes.ModeToCache))
            {
                string cacheContainerKey = GetCacheContainerKey();
                if (_cacheFileStream != null)
                {
                    // Errors while truncating or closing are ignored, so the stream reference is
                    // always cleared and the abort continues.
                    try
                    {
                        _cacheFileStream.SetLength(0);
                        _cacheFileStream.Flush();
                        _cacheFileStream.Close();
                    }
                    catch
                    {
                    }
                    _cacheFileStream = null;

                }

                if (CacheContainerManager != null)
                {
                    CacheContainerManager.RemoveKey(cacheContainerKey);
                }

                
            }
            // Cancels pending work on this decoder's queue before the abort is flagged and
            // announced.
            if(this.ProducerConsumerQueue != null)
            {
                this.ProducerConsumerQueue.Cancel();
            }
            IsAborted = true;


            OnDecodingAborted();
        }

        /// <summary>
        /// Removes all output
        /// </summary>
        public void Clear()
        {
            // Detaches every child, clearing its parent link and its cached depth, before emptying
            // the list.
            _decoderOutputList.ForEach(output => { output.ParentDecoder = null; output._depth = null; });
            _decoderOutputList.Clear();
        }

        /// <summary>
        /// Adds an output to the current decoder
        /// </summary>
        /// <param name="decoderOutput">Decoder to add</param>
        public void AddOutput(CDecoder decoderOutput)
        {
            // Adding an output that is already listed does nothing; otherwise the child gets this
            // decoder as its parent and its depth is recomputed on next use.
            if (_decoderOutputList.Contains(decoderOutput))
                return;

            decoderOutput.ParentDecoder = this;
            decoderOutput._depth = null;
            _decoderOutputList.Add(decoderOutput);
        }

        /// <summary>
        /// Removes an output from the current decoder
        /// </summary>
        /// <param name="decoderOutput">Decoder to remove.</param>
        public void RemoveOutput(CDecoder decoderOutput)
        {
            // Does nothing if the decoder is not an output; otherwise it detaches the decoder the
            // same way Clear does.
            if (!_decoderOutputList.Contains(decoderOutput))
                return;

            decoderOutput.ParentDecoder = null;
            decoderOutput._depth = null;
            _decoderOutputList.Remove(decoderOutput);
        }



        /// <summary>
        /// Null or empty blocks are dropped. In SendToOutputs cache mode the block is saved first,
        /// even when the strategy blocks forwarding. A decoder without a strategy never forwards to
        /// its children.
        /// </summary>
        protected void SendToOutputs(CEventBlock ceventBlock)
        {

            try
            {
                if (ceventBlock == null || ceventBlock.EventList.Count <= 0) return;

                if (_cacheSaveMode == ECacheSaveMode.SendToOutputs)
                {
                    SaveCacheData(ceventBlock);
                }

                if (_decoderOutputList == null || _eventToOutputStrategy == null || _eventToOutputStrategy.PreventSendEventsToOutput) return;

                // Only children whose type matches the block get a task, and each such task
                // receives the same block instance.
                foreach (var decoder in ChildrenNodes.Where(d => d.CanDecode(ceventBlock)))
                {
                    this.ProducerConsumerQueue.EnqueueTask(() =>
                       {

                           // A child's first block moves it from NOT_STARTED to STARTED before it
                           // decodes.
                           if (decoder.DecoderState == EDecoderState.NOT_STARTED)
                           {
                               decoder.DecoderState = EDecoderState.STARTED;
                           }

                           decoder.ReceiveEvent(ceventBlock);

                       });
                }

             

            }
            catch (Exception ex)
            {
                // Failures while saving or enqueueing are recorded rather than thrown, so the
                // caller's decoding loop goes on.
                ExceptionsList.Add(ex);
            }

        }

        /// <summary>
        /// Handles the two control messages; any other value does nothing.
        /// </summary>
        protected void SendToOutputs(CUtil.ESpecialMessage messageToSend)
        {

            switch (messageToSend)
            {
                case CUtil.ESpecialMessage.END_OF_DECODING:
                    // Setting FINISHED triggers the strategy's OnDecodingEnded. The counters then
                    // roll over, for example Previous 10 and current 3 become Previous 13 and
                    // current 0.
                    this.DecoderState = EDecoderState.FINISHED;
                    this.PreviousEventDecodedCount += this.EventDecodedCount;
                    this.EventDecodedCount = 0;
                    // Children are ended directly on the calling thread, not through the queue.
                    _decoderOutputList.ForEach(decoderOutput => decoderOutput.EndDecoding());
                    // Flushes the cache so what has been written so far reaches the container; the
                    // stream stays open until CloseCacheStream.
                    if (_cacheFileStream != null)
                    {
                        _cacheFileStream.Flush();
                    }
                    break;
                case CUtil.ESpecialMessage.FREE_CHILDREN:
                    // Sets Eventflush on each child so it decodes every block type it receives;
                    // errors while setting it are ignored.
                    _decoderOutputList.ForEach(
                        (decoderOutput) =>
                        {
                            try
                            {
                                decoderOutput.Eventflush = true;
                            }
                            catch
                            {
                            }

                        });
                    break;

            }
        }

        /// <summary>
        /// Builds the list of decoder names to unlock from the license strings. Each license must
        /// be at least 20 characters long, because the four characters starting at index 16 are
        /// compared with fixed codes.
        /// </summary>
        protected void UnlockDecoder(IEnumerable<string> licenses)
        {
            var bhci = false;
            var bllc = false;
            var bswp = false;
            var mplog = false;
            foreach (var license in licenses)
            {
                
                var licenseCleanNumber = license.Substring(16, 4);
                // Each recognised code switches on one optional group of names added below;
                // unknown codes are ignored.
                switch (licenseCleanNumber)
                {
                    case "4390": bhci = true; break;
                    case "4391": bllc = true; break;
                    case "4392": bswp = true; break;
                    case "4395":
                    {
                        mplog = true;
                        break;
                    }
                }

            }



            // These names are unlocked whatever licenses are given.
            List<string> listToSend =
                new List<string>() {
                                    //Generic
                                    "Errors",
                                    "ISO14443 Char", 
                                    "ISO 14443 Char", 
                                    "FS Detect",
                                    "FC Detect Ext", 
                                    "FC Detect", 
                                    "14443", 
                                    "7816-4(CL)",
                                    "ISO 14443", 
                                    "ISO 7816-4(CL)", 
                                    "FeliCa", 
                                    "Vicinity",
                                    "Vicinity Char", 
                                    "Sequence"
                                };

            if (bswp) listToSend.Add("EMVCo");
            if (bllc)
            {
                listToSend.Add("NFC Forum");
                listToSend.Add("NFC IP-1");
                listToSend.Add("LLCP");
            }
            if (bhci)
            {
                listToSend.Add("HCI");
            }

            // Also unlocked unconditionally; only the EMVCo, NFC, HCI and logic-analysis groups
            // depend on the licenses.
            listToSend.Add("7816-4(C)");
            listToSend.Add("7816-3");
            listToSend.Add("ISO 7816-4(C)");
            listToSend.Add("ISO 7816-3");

            listToSend.Add("ISO7816 Char");
            listToSend.Add("ISO 7816 Char");
            listToSend.Add("SWP - UICC");
            listToSend.Add("SWP - CLF");
            listToSend.Add("LLC - UICC");
            listToSend.Add("LLC - CLF");
            listToSend.Add("HCI - UICC");
            listToSend.Add("HCI - CLF");
            listToSend.Add("CLF Char");
            listToSend.Add("UICC Char");
            listToSend.Add("Flow Control");

            if(mplog)
            {
                listToSend.Add("Logic S2");
                listToSend.Add("Logic S1");
                listToSend.Add("C7");
                listToSend.Add("Clock");
                listToSend.Add("C2");
                listToSend.Add("C1");
                listToSend.Add("Etu Changes");
                listToSend.Add("Vcc Class");
                listToSend.Add("Phase");
                listToSend.Add("Modulation State");
                listToSend.Add("Other");
                listToSend.Add("Trigger 1");
            }
            

            // Raises UnlockDecoderChange with the list; this does nothing if no handler is
            // attached.
            ChangeUnlockDecoder(listToSend);
        }

        /// <summary>
        /// <b> DON'T USE IT </b> This method is used in inside SendToOutput. To call a decode use the Decode() method.
        /// </summary>
        /// <param name="ceventBlock"> block event object</param>
        public void ReceiveEvent(CEventBlock ceventBlock)
        {
            // Entry point for every queued block. It decodes the block, handles the
            // end-of-decoding marker, and otherwise renumbers the result and passes it on to the
            // strategy and the children.
            try
            {
                if (ceventBlock == null) return;

                // Keeps the first non-empty machine identifier, so that end markers created later
                // carry the same identifier.
                if (string.IsNullOrEmpty(_currentMachineIdentifier))
                {
                    _currentMachineIdentifier = ceventBlock.MachineIdentifier;
                }


                // A block of another type is skipped unless the parent has set Eventflush on this
                // decoder.
                if (!CanDecode(ceventBlock) && !Eventflush)
                    return;

                // Times each Decode call under one key, tagged with the incoming block's decoder
                // name.
                Watchlog.Start("DECODE_ONE_BLOCK", ceventBlock.DecoderName, true);
                var decodedEvents = Decode(ceventBlock);


                Watchlog.Stop("DECODE_ONE_BLOCK", ceventBlock.DecoderName, true);

                if (decodedEvents == null)
                    return;

                // A decoder that leaves the result unnamed gets its own name.
                if (String.IsNullOrWhiteSpace(decodedEvents.DecoderName))
                    decodedEvents.DecoderName = this.DecoderName;

                // The result first inherits the incoming block's number; UpdateBlock renumbers
                // ordinary blocks later.
                decodedEvents.NumberOfBlock = ceventBlock.NumberOfBlock;


                // A last block that still carries events is numbered after the earlier runs, for
                // example Previous 5 gives 6. Setting STARTED makes the following EndDecoding take
                // the branch that marks the decoder FINISHED and enqueues an end marker to itself.
                if (decodedEvents.IsLastBlock && decodedEvents.EventList.Count > 0)
                {
                    EventDecodedCount++;
                    decodedEvents.NumberOfBlock = PreviousEventDecodedCount + 1;
                    DecoderState = EDecoderState.STARTED;
                    EndDecoding();
                    // If the children were already ended, another empty end marker is enqueued to
                    // this decoder.
                    if (_hasSentEndToChild)
                    {
                        var endblock = CEventBlock.CreateLastBlock(DecoderName, _currentMachineIdentifier);
                        this.ProducerConsumerQueue.EnqueueTask(() => ReceiveEvent(endblock));
                    }
                }

                // For a last block, the rest of the work is the end handling below, and the method
                // returns without sending the block.
                if (decodedEvents.IsLastBlock)
                {
                    // The second EndDecoding call happens while the decoder is already FINISHED,
                    // so it enqueues last blocks to every child. A decoder named "mplog", in any
                    // letter case, skips this call.
                    if (!_hasSentEndToChild && HaveAChildNotFinished())
                    {
                        if (DecoderName.ToLower() != "mplog")
                        {
                            EndDecoding();
                        }
                    }

                    // Gives the strategy a single fresh end marker per run, guarded by
                    // _endBlockSent.
                    if (EventToOutputStrategy != null && !_endBlockSent)
                    {
                        _endBlockSent = true;
                        EventToOutputStrategy.OnDecodedEvent(CEventBlock.CreateLastBlock(DecoderName,
                                                                                         _currentMachineIdentifier),
                                                             this);
                    }

                    return;
                }

                // An ordinary block is counted, renamed and numbered, then given to the strategy
                // and the matching children.
                decodedEvents = UpdateBlock(decodedEvents);
                SendBlock(decodedEvents);



            }
            catch (Exception e)
            {
           
                // Any failure is wrapped in a new exception with a fixed message plus the original
                // and inner messages, then stored in ExceptionsList and not rethrown.
                string errorMessage = "An error occured while decoding mplog trace:\r\n\r\n";
                    errorMessage += e.Message + Environment.NewLine;
                    if (e.InnerException != null)
                        errorMessage += e.InnerException.Message +  Environment.NewLine;
                    errorMessage += Environment.NewLine + "Please contact Mimevia support.";

                ExceptionsList.Add(new Exception(errorMessage,e));
                
            }
        }

        /// <summary>
        /// Returns false when there are no children, so a leaf never triggers the extra EndDecoding
        /// in ReceiveEvent.
        /// </summary>
        protected bool HaveAChildNotFinished()
        {
            foreach (var childrenNode in ChildrenNodes)
            {
                if (childrenNode.DecoderState != EDecoderState.FINISHED)
                    return true;
            }
            return false;
        }

        protected void SendBlock(CEventBlock newBlock)
        {
            // The strategy is notified first, and the children are queued after it; blocks without
            // events go to neither.
            if (EventToOutputStrategy != null && newBlock.EventList.Count > 0)
            {
                EventToOutputStrategy.OnDecodedEvent(newBlock, this);
            }
            if (newBlock != null && newBlock.EventList.Count > 0)
            {
                SendToOutputs(newBlock);
            }
        }

        /// <summary>
        /// This method will send a block to all the child decoders is to inform it that the decoding is ended. <br></br>
        /// We can find same case in the MPLOG decoder (open / close a logic),Serial Port (No input from the auxiliary port for x seconds) SDA.
        /// Therefore it forces a flush of the eventuel buffered event
        /// </summary>
        public void EndDecoding()
        {

            // Works in two steps. In any state other than FINISHED it marks the decoder FINISHED
            // and enqueues an end marker to itself. When that marker comes back through
            // ReceiveEvent, the decoder is FINISHED, so this branch enqueues an end marker named
            // after each child.
            if (DecoderState == EDecoderState.FINISHED)
            {
                foreach (var cDecoder in ChildrenNodes)
                {
                    this.ProducerConsumerQueue.EnqueueTask(() => cDecoder.ReceiveEvent(CEventBlock.CreateLastBlock(cDecoder.DecoderName, _currentMachineIdentifier)));
                }
                // From now on ReceiveEvent does not end the children again.
                _hasSentEndToChild = true;
            }
            else
            {
                DecoderState = EDecoderState.FINISHED;
                var endBlock = CEventBlock.CreateLastBlock(DecoderName, _currentMachineIdentifier);
                this.ProducerConsumerQueue.EnqueueTask(() => ReceiveEvent(endBlock));
            }
        }

        /// <summary>
        /// Sets the decoder's state to finish.
        /// </summary>
        [Obsolete("Useless" )]
        public void SetFinishedState()
        {
            // Only sets FINISHED, which notifies the strategy once; unlike END_OF_DECODING it
            // neither rolls the counters over nor ends the children.
            DecoderState = EDecoderState.FINISHED;
        }




        private EDecoderState _decoderState;


        #endregion

        /// <summary>
        /// Returns a FDT time if the decoder finds one.
        /// </summary>
        /// <param name="eventBase"></param>
        /// <returns>time value if the decoder finds one</returns>
        public virtual double? GetFdtTiming(CEventBase eventBase)
        {
            // The default reports no FDT time; subclasses override this to extract one from an
            // event.
            return null;
        }

        #region Update block nunber / name

        protected virtual CEventBlock UpdateBlock(CEventBlock newBlock)
        {
            // Null or empty blocks pass through unchanged and are not counted, so block numbers go
            // up only for blocks that carry events.
            if (newBlock == null || newBlock.EventList.Count <= 0)
            {
                return newBlock;
            }

            // A counter of 4 gives this block the number 5.
            EventDecodedCount++;

            newBlock.NumberOfBlock = EventDecodedCount;

            newBlock.DecoderName = DecoderName;

            // Every non-null event is stamped with this decoder's name, except events named
            // "Misc.", which keep their name.
            foreach (CEventBase ev in newBlock.EventList.Where(e => e != null))
            {
                if (ev.DecoderName != "Misc.")
                    ev.DecoderName = DecoderName;
            }

            return newBlock;
        }
        #endregion

        #region decode

        /// <summary>
        /// Decode an event dico
        /// </summary>
        /// <param name="ceventListDico"></param>
        public void Decode(IDictionary<EProtocol, List<CEventBase>> ceventListDico)
        {
            // Splits each protocol's list into blocks of at most 1024 events and also cuts a block
            // at the end of every list. A list of 2500 events becomes blocks of 1024, 1024 and
            // 452, and a new list always starts a new block.
            int depthBlock = 0;
            var blk = new CEventBlock();

            const int l4TransactionSizeWindow = 1024;

            foreach (var list in ceventListDico.Values)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    // Each entry is cast with "as", so an entry that is not a CEvent is added as
                    // null.
                    blk.EventList.Add(list[i] as CEvent);
                    depthBlock++;

                    if (depthBlock == l4TransactionSizeWindow || i == list.Count - 1)
                    {
                        // The decoded blocks here are renumbered and sent to the children but not
                        // given to the strategy, unlike SendBlock.
                        var newBlock = Decode(blk);
                        newBlock = UpdateBlock(newBlock);
                        if (newBlock != null && newBlock.EventList.Count > 0)
                        {
                            SendToOutputs(newBlock);
                        }

                        depthBlock = 0;
                        // A new list is assigned instead of clearing the old one, so the list that
                        // was handed to Decode keeps its events.
                        blk.EventList = new List<CEventBase>();
                    }
                }
            }

            // A final end marker with no decoder name goes straight to Decode; its result is
            // discarded and it does not enter ReceiveEvent.
            Decode(CEventBlock.CreateLastBlock(null, _currentMachineIdentifier));
        }

        /// <summary>
        /// Special decode method for the spy files decoding - Block each time an END is caught
        /// </summary>
        /// <param name="traceEventsList">List of all the blocks</param>
        public void Decode(List<CTraceEvents> traceEventsList)
        {

            // A null or empty list returns at once, and null traces are skipped.
            if (traceEventsList == null || traceEventsList.Count <= 0)
            {
                return; //nothing to decode
            }

            foreach (var trace in traceEventsList.Where(t => t != null))
            {

                // Each trace goes through another Decode overload on its own, so each trace is
                // split into its own blocks.
                Decode(trace.EventsDecodedList);
            }
        }
        #endregion


        #region decode event / block
        public bool CanDecode(CEventBlock eventBlock)
        {
            // UNKNOWN on either side matches anything; otherwise the types must be equal. For
            // example, a decoder whose type differs from the block's type returns false.
            return
                eventBlock.BlockType == EDecoderType.UNKNOWN ||
                DecoderType == EDecoderType.UNKNOWN ||
                DecoderType == eventBlock.BlockType;
        }

        #endregion

        #region Cut params
        public void SetCutValues(double cutFrom, double cutTo, float cutFromPercent, float cutToPercent)
        {
            // Sets the cut and window values on this decoder only, while SetSegmentFromTo also
            // passes the window down to the children.
            CutFrom = cutFrom;
            CutTo = cutTo;
            FromPercent = cutFromPercent;
            ToPercent = cutToPercent;

        }
        #endregion

        public virtual bool TraceIsGeneratedByAcl1()
        {
            return false;
        }

        public virtual bool AddAnalyzerToDecoder()
        {
            return false;
        }

        /// <summary>
        /// Set Decoder Options provided by OptionsView. These options must be used for decoding.
        /// </summary>
        /// <param name="options">Options list to set</param>
        public virtual void SetOptions(List<string> options)
        {
        }

        /// <summary>
        /// Reads and writes the same static field as SetCacheSavingMode, so a change affects every
        /// decoder.
        /// </summary>
        public static ECacheSaveMode CacheSaveMode
        {
            get { return _cacheSaveMode; }
            set { _cacheSaveMode = value; }
        }

        public EDecoderModes DecoderMode
        {
            get
            {
                return _decoderMode;
            }
            set
            {
                // Assigning a mode overwrites the mode of the whole subtree; null children are
                // skipped.
                _decoderMode = value;

                if (_decoderOutputList == null) return;

                foreach (var decoderOutput in _decoderOutputList)
                {
                    if (decoderOutput == null) continue;
                    decoderOutput.DecoderMode = value;

                }
            }
        }

        /// <summary>
        /// Private method to control decoder modes.
        /// </summary>
        protected void FindDecoderMode()
        {


            // Children are settled first, so the ModeToOutput decision below sees their final
            // FromInput flags.
            if (_decoderOutputList != null)
            {
                foreach (var dec in _decoderOutputList)
                {
                    dec.FindDecoderMode();
                }
            }


            // check incoming modes
            if (DecoderMode.HasFlag(EDecoderModes.ModeFromCache) == true) // Cache data source
            {
                // Cache reading was requested. If no container exists for this decoder's key, the
                // flag is dropped, and input is still read only when the strategy has at least one
                // callback.
                string cacheContainerKey = GetCacheContainerKey();
                bool cacheContainerAvailable = CacheContainerManager != null && CacheContainerManager.ContainsKey(cacheContainerKey);
                if (cacheContainerAvailable == false)
                {
                    // The flag is known to be set here, so subtracting it clears exactly that bit.
                    _decoderMode -= EDecoderModes.ModeFromCache; // No cache defined for this decoder

                    if(EventToOutputStrategy != null && EventToOutputStrategy.AtLeastOneCallback)
                    {
                        _decoderMode |= EDecoderModes.ModeFromInput;

                    }
                    else
                    {
                        _decoderMode &= ~EDecoderModes.ModeFromInput;

                    }
                }
            }
            else  // No cache data source
            {
                // Without cache reading, the decoder always reads from its input.
                _decoderMode |= EDecoderModes.ModeFromInput;
            }



            if (_decoderOutputList != null)
            {

                // The output flag is added when any child reads input; this method never removes
                // it.
                if (_decoderOutputList.Any(t => (t.DecoderMode & EDecoderModes.ModeFromInput) != 0))
                {
                    _decoderMode |= EDecoderModes.ModeToOutput;
                }

            }

            // check exceptions inside modes
            if (_decoderMode.HasFlag(EDecoderModes.ModeFromCache) == true)
            {
                // This configuration is not supported.
                _decoderMode &= ~EDecoderModes.ModeToCache;
            }

            if (!_decoderMode.HasFlag(EDecoderModes.ModeToCache))
            {
                return;
            }

            // Cache writing is kept only for the full range, with FromPercent 0 and ToPercent 100.
            // For a window of 10 to 100 the XOR below removes ModeToCache, which is known to be
            // set at that point.
            if (FromPercent.Equals(0f))
            {
                if (ToPercent.Equals(100f))
                {
                    // check if cache file exists
                    string cacheContainerKey = GetCacheContainerKey();
                    if (CacheContainerManager != null)
                    {
                        // The returned stream is discarded; the call is made for its side effect
                        // on the container for this key.
                        CacheContainerManager.GetFileStream(cacheContainerKey);// create        
                    }
                    return;
                }

            }
            _decoderMode ^= EDecoderModes.ModeToCache;
        }


        #region Cache
        public bool IsCacheDataFound { get; set; }

        /// <summary>
        /// An empty name turns off saving in SaveCacheData, and CloseCacheStream sets it back to
        /// empty.
        /// </summary>
        private string _cacheFileName = "";

        /// <summary>
        /// The NonSerialized attribute keeps the open stream out of any binary serialization of the
        /// decoder.
        /// </summary>
        [NonSerialized]
        private Stream _cacheFileStream;

        private bool _isDisposed;
        private double _cacheDateFrom;
        private double _cacheDateTo;
        /// <summary>
        /// The start values are the extremes, so the first Math.Min and Math.Max in
        /// CacheAnalyzeBlock replace them.
        /// </summary>
        private double _evtDateMin = double.MaxValue;
        private double _evtDateMax = double.MinValue;
        /// <summary>
        /// Parallel to _lstBlockDates: entry i holds the stream position of block i, and the other
        /// list holds its date.
        /// </summary>
        private List<long> _lstBlockPositions = new List<long>();
        private List<double> _lstBlockDates = new List<double>();
        public string CacheFileName
        {
            get
            {
                return _cacheFileName;
            }
            set
            {
                _cacheFileName = value;
            }
        }

        public virtual void ReportProgress(int progress)
        {
        }

        /// <summary>
        /// Derives the container name from the given file name, clears the index and date range,
        /// and applies the same file name to every descendant.
        /// </summary>
        public virtual void SetCacheFile(string fName)
        {
            CacheFileName = MPCacheUtils.CacheFactory.MPCacheFactory.ContainerNameFromMplogName(fName);
            _lstBlockPositions = new List<long>();
            _lstBlockDates = new List<double>();
            _evtDateMin = double.MaxValue;
            _evtDateMax = double.MinValue;
    

            foreach (var dec in _decoderOutputList)
            {
                dec.SetCacheFile(fName);
            }
        }



        /// <summary>
        /// Load cache file for cache drawer, recursive for cache decoders.
        /// </summary>
        public void LoadCacheData()
        {
            // Replays this decoder's cache only when it reads from the cache and sends to outputs
            // or to the viewer; the children are visited whatever this decoder's mode.
            try
            {
                if ((DecoderMode & EDecoderModes.ModeFromCache) != 0
                    && ((DecoderMode & (EDecoderModes.ModeToOutput | EDecoderModes.ModeToViewer)) != 0)
                      )
                {
                    switch (CacheType)
                    {
                        case ECacheType.CacheDecoder:
                            // A decoder-type cache is read and replayed here; a drawer-type cache
                            // is left to the subclass hook below.
                            LoadCacheData_CacheDecoder();

                            break;
                        case ECacheType.CacheDrawer:
                            LoadCacheData_CacheDrawer();

                            break;
                    }



                }

                foreach (var dec in _decoderOutputList)
                {
                    dec.LoadCacheData();
                }

                // Reports completion even when nothing was replayed.
                ReportProgress(100);
            }
            catch { }
        }

        protected virtual void LoadCacheData_CacheDrawer()
        {
        }

        void LoadCacheData_CacheDecoder()
        {
            // With no strategy callback to feed, replay is useful only if the decoder sends to
            // outputs.
            if (EventToOutputStrategy == null || !EventToOutputStrategy.AtLeastOneCallback)
            {
                if (!DecoderMode.HasFlag(EDecoderModes.ModeToOutput))
                    return;
            }

            var cacheContainerKey = GetCacheContainerKey();
            // CacheContainerManager is used without a null check, so a missing manager throws and
            // the outer catch in LoadCacheData ends the load.
            var stream = CacheContainerManager.GetFileStream(cacheContainerKey);
            try
            {
                int localProgress = 0;
                ReportProgress(0);
                bool bError = false;

                // Loads the index from the end of the stream and restores the read position; an
                // empty index means there is nothing to replay.
                CacheReadIndex(stream);
                if (!_lstBlockPositions.Any())
                {
                    return;
                }

                // Also sets _cacheDateFrom, the lower bound used by the filter below.
                var lFilePos = CacheFilePosFrom();

                // Upper bound of the window: a range of 100 to 200 with ToPercent 50 gives 150.
                _cacheDateTo = _evtDateMin + (_evtDateMax - _evtDateMin) * ToPercent / 100.0;

                bool first = false;

                // The first pass always runs and reads the block at the current position. After
                // that the stream jumps to the window start, and the loop runs until the end of
                // the stream or the first read failure.
                while ((!first) || ((stream.Position < stream.Length) && (!bError)))
                {
                    // Integer arithmetic on longs: position 512 of 2048 gives 25.
                    var progress = (int)(100 * stream.Position / stream.Length);

                    object blockEventsObj = null;

                    try
                    {
                        blockEventsObj = DeserializeCompress(stream);
                    }
                    catch
                    {
                        // A read failure ends the loop after this pass instead of throwing.
                        bError = true;
                    }

                    if (blockEventsObj != null)
                    {
                        var ceventBlock = blockEventsObj as CEventBlock;
                        if (ceventBlock == null)
                            continue;

                        // filter
                        CacheFilterBlockEvents(ceventBlock, _cacheDateFrom, _cacheDateTo);

                        switch (CacheSaveMode)
                        {
                            case ECacheSaveMode.SendToOutputs:
                                SendToOutputs(ceventBlock);
                                break;
                        
                            // Blocks are numbered in sequence while they are read, and both
                            // counters end up equal; for example a counter of 7 gives block 8 and
                            // Previous 8.
                            case ECacheSaveMode.OnDecodedEvent: // output send before serialization
                                EventDecodedCount++;


                                ceventBlock.NumberOfBlock = EventDecodedCount;

                                PreviousEventDecodedCount = EventDecodedCount;
                                ceventBlock.NumberOfBlock = PreviousEventDecodedCount;

                                // Header event
                                if (ceventBlock.EventList != null && ceventBlock.EventList.Count > 0 && ceventBlock.EventList[0].ValueNode != null
                                    && ceventBlock.EventList[0].ValueNode.Value == CEvent.HEADER_EVENT)
                                {
                                    // (MPSDATA/MPLOG phase reading)
                                    SetHeader(ceventBlock.EventList[0]);
                                }

                                // In this mode blocks go to the children only when the decoder
                                // sends to outputs.
                                if ((DecoderMode & EDecoderModes.ModeToOutput) != 0)
                                {
                                    SendToOutputs(ceventBlock);
                                }
                                break;
                        }
                    }

                    if (!first)
                    {
                        first = true;
                        // A position of 0 means the window starts at the first block, so no seek
                        // is needed.
                        if (lFilePos > 0)
                        {
                            stream.Position = lFilePos;
                        }
                    }

                    // Progress is reported only when it has grown by more than one point since the
                    // last report, for example from 0 to 2 but not from 0 to 1.
                    if (progress - localProgress > 1)
                    {
                        ReportProgress(progress);
                        localProgress = progress;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Serializes into memory first, then hands the bytes to CacheSerialUtils.StoreData, which
        /// writes them to the target stream in the framing that LoadData reads back.
        /// </summary>
        public void SerializeCompress(Stream streamTo, object data)
        {
            byte[] arrData;
            using (MemoryStream ms = new MemoryStream())
            {
                _cacheFormatter.Serialize(ms, data);
                arrData = ms.ToArray();
            }
            CacheSerialUtils.StoreData(streamTo, arrData);
        }

        /// <summary>
        /// A missing or empty payload returns null, which the replay loop treats as no block.
        /// </summary>
        public object DeserializeCompress(Stream streamFrom)
        {
            byte[] arrData = CacheSerialUtils.LoadData(streamFrom);

            if (arrData == null || arrData.Length == 0)
                return null;

            using (MemoryStream ms = new MemoryStream(arrData))
            {
                return _cacheFormatter.Deserialize(ms);
            }
        }

        /// <summary>
        /// Binds only the types that a cache block holds: primitives, strings, enums, arrays and
        /// generic collections of them, and the types of this library and of the maker's model
        /// library with their subclasses. Any other type named in a cache file is refused.
        /// </summary>
        private sealed class CCacheBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves the type from its assembly-qualified name. An unresolvable or disallowed
            /// type throws a SerializationException, which stops the replay in
            /// LoadCacheData_CacheDecoder.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException("Type not allowed in a cache file: " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Arrays are judged by their element type and generic types by all their arguments.
            /// For example List&lt;int&gt; passes, while Dictionary&lt;string, object&gt; fails,
            /// because object is neither primitive, string nor in an allowed assembly.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (type.IsGenericType && !type.GetGenericArguments().All(IsAllowed))
                    return false;
                // The && binds tighter than ||, so the core-library check applies only to
                // System.Collections.Generic types.
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) ||
                    type.Assembly == typeof(object).Assembly && type.Namespace == "System.Collections.Generic")
                    return true;
                // Walks the base-class chain, so a subclass declared elsewhere passes if any of
                // its ancestors is in one of the two allowed assemblies.
                for (var baseType = type; baseType != null; baseType = baseType.BaseType)
                {
                    if (baseType.Assembly == typeof(CDecoder).Assembly || baseType.Assembly == typeof(CSerializableDictionary<,>).Assembly)
                        return true;
                }
                return false;
            }
        }

        void CacheFilterBlockEvents(CEventBlock blk, double datefrom, double dateTo)
        {
            if (blk == null)
                return;
            if (blk.EventList == null || blk.EventList.Count == 0)
                return;

            if (blk.EventList != null && blk.EventList.Any())
            {
                // Keeps only events inside the inclusive window; with bounds 10 and 20, an event
                // at 20 stays and one at 20.5 is removed.
                blk.EventList.RemoveAll(e => e.EventDate < datefrom || e.EventDate > dateTo);
            }
        }

        long CacheFilePosFrom()
        {
            // Also stores the window start for the caller: a range of 100 to 200 with FromPercent
            // 25 gives 125.
            _cacheDateFrom = _evtDateMin + (_evtDateMax - _evtDateMin) * FromPercent / 100.0;

            // Picks the latest block date that is not after the window start. If there is none,
            // DefaultIfEmpty yields 0.
            double cacheFilePosDate = !_lstBlockDates.Any() ? 0 : _lstBlockDates.Where(x => x <= _cacheDateFrom).DefaultIfEmpty().Max();

            // With dates 0, 50 and 100 and a start of 75, the date 50 is chosen and its index 1
            // selects the position. A date not found in the list gives -1, which is clamped to the
            // first block.
            var cacheFilePosIndex = Math.Max(0, _lstBlockDates.IndexOf(cacheFilePosDate));
            return _lstBlockPositions[cacheFilePosIndex];
        }

        void CacheReadIndex(Stream stream)
        {
            // A missing or empty stream leaves the index as it is.
            if (stream == null || stream.Length == 0)
                return;

            long lFBlock = stream.Position;

            // The last 8 bytes hold the size of the index, and the index sits just before them, in
            // the order CacheWriteIndex wrote it.
            stream.Position = stream.Length - 8;
            long lIndexSize = CacheSerialUtils.CacheReadLong(stream);

            stream.Position = stream.Length - 8 - lIndexSize;

            _lstBlockPositions = CacheSerialUtils.CacheReadListLong(stream);
            _lstBlockDates = CacheSerialUtils.CacheReadListDoubleForward(stream);

            _evtDateMin = CacheSerialUtils.CacheReadDouble(stream);
            _evtDateMax = CacheSerialUtils.CacheReadDouble(stream);

            // Returns to where the caller was, so the replay starts reading at the first block.
            stream.Position = lFBlock;
        }

        #region Cache saving

        public void SaveCacheData(object data)
        {
            // Drawer caches are never written by this method.
            if (CacheType == ECacheType.CacheDrawer) return;

            CEventBlock blk = data as CEventBlock;

            // Writes only in cache-writing mode with a cache file name set; the container stream
            // is opened on the first save.
            if ((DecoderMode & EDecoderModes.ModeToCache) != 0 && _cacheFileName.Length > 0)
            {
                if (_cacheFileStream == null)
                {
                    if (_cacheFileName.Length == 0) return;

                    var cacheContainerKey = GetCacheContainerKey();

                    _cacheFileStream = CacheContainerManager.GetFileStream(cacheContainerKey);
                }

                if (blk != null)
                {
                    //EventBlock saving index

                    double blkDate = 0;

                    // Get previous date 
                    if (0 < _lstBlockDates.Count)
                    {

                        // A block without events reuses the previous block's date, or 0 for the
                        // first block, so the two index lists stay the same length.
                        blkDate = _lstBlockDates[_lstBlockDates.Count - 1];

                    }

                    // Gets date from EventList 
                    if (blk.EventList != null && blk.EventList.Count > 0)
                    {
                        blkDate = blk.EventList[0].EventDate;
                    }

                    // Saves date and position
                    _lstBlockDates.Add(blkDate);
                    // Records the position before serializing, so the entry points at the start of
                    // this block's data.
                    _lstBlockPositions.Add(_cacheFileStream.Position);

                }

                // Without a strategy callback the index entry is still recorded, but the block
                // data is not written.
                if (EventToOutputStrategy == null || EventToOutputStrategy.AtLeastOneCallback == false)
                    return;

                try
                {
                    SerializeCompress(_cacheFileStream, data);
                }
                catch (Exception ex)
                {
                    // Serialization errors are logged and do not stop decoding.
                    CFileTools.TraceError(ex);
                }
            }


        }
        #endregion

        public void CloseCacheStream()
        {
            if (CacheType != ECacheType.CacheDrawer)
            {
                if (_cacheFileStream != null)
                {
                    // Non-drawer caches get their index appended before the stream is closed,
                    // because CacheReadIndex expects it at the end.
                    CacheWriteIndex();
                }
            }

            if (_cacheFileStream != null)
            {
                _cacheFileStream.Flush();
                _cacheFileStream.Close();
                _cacheFileStream = null;
                // Clearing the name turns off saving until SetCacheFile sets a new one.
                _cacheFileName = string.Empty;
            }

            // Closes every descendant's cache as well.
            foreach (var dec in this._decoderOutputList)
            {
                dec.CloseCacheStream();
            }
        }

        public void SetCacheSavingMode(ECacheSaveMode eCacheSaveMode)
        {
            // An instance method that writes the static mode, so it changes the behaviour of all
            // decoders.
            _cacheSaveMode = eCacheSaveMode;
        }


        public void CacheSetMinEvtDate()
        {
            CacheSetMinEvtDate(_evtDateMin);
        }

        public void CacheSetMaxEvtDate()
        {
            CacheSetMaxEvtDate(_evtDateMax);
        }

        public double CacheGetMinEvtDate()
        {

            // A parent returns the smallest minimum of its descendants and ignores its own value;
            // for example children at 5 and 3 give 3.
            if (_decoderOutputList.Any())
            {
                return _decoderOutputList.Min(child => child.CacheGetMinEvtDate());
            }
            return _evtDateMin;
        }

        public double CacheGetMaxEvtDate()
        {
            if (_decoderOutputList.Any())
            {
                // Likewise returns the largest maximum among the descendants.
                return _decoderOutputList.Max(child => child.CacheGetMaxEvtDate());
            }

            return _evtDateMax;
        }

        public void CacheSetMinEvtDate(double minDate)
        {
            // Pushes the bound to the whole subtree.
            _evtDateMin = minDate;
            foreach (var child in _decoderOutputList)
            {
                child.CacheSetMinEvtDate(minDate);
            }
        }

        public void CacheSetMaxEvtDate(double maxDate)
        {
            _evtDateMax = maxDate;
            foreach (var child in _decoderOutputList)
            {
                child.CacheSetMaxEvtDate(maxDate);
            }
        }


        /// <summary>
        /// Unlike SetCutValues, the window is applied to every descendant.
        /// </summary>
        public void SetSegmentFromTo(float percentFrom, float percentTo)
        {
            FromPercent = percentFrom;
            ToPercent = percentTo;

            foreach (var child in _decoderOutputList)
            {
                child.SetSegmentFromTo(percentFrom, percentTo);
            }
        }

        public void CacheAnalyzeBlock(CEventBlock blk)
        {
            // Widens the range with this block's events: a range of 10 to 20 and events from 5 to
            // 15 give 5 to 20, which is then pushed to the subtree.
            if (blk == null || blk.EventList.Count == 0)
                return;

            _evtDateMin = Math.Min(_evtDateMin, blk.EventList.Min(ev => ev.EventDate));
            _evtDateMax = Math.Max(_evtDateMax, blk.EventList.Max(ev => ev.EventDate));

            CacheSetMinEvtDate(_evtDateMin);
            CacheSetMaxEvtDate(_evtDateMax);
        }

        public void CacheWriteIndex()
        {
            long lIndexSize = 0;

            // Writes at the current stream position, at the end of the block data. The trailing
            // long is the sum of the byte counts returned, which excludes the long itself, and
            // this matches the seek in CacheReadIndex.
            lIndexSize += CacheSerialUtils.CacheWriteListLongForward(_lstBlockPositions, _cacheFileStream);
            lIndexSize += CacheSerialUtils.CacheWriteListDoubleForward(_lstBlockDates, _cacheFileStream);
            lIndexSize += CacheSerialUtils.CacheWriteDouble(_evtDateMin, _cacheFileStream);
            lIndexSize += CacheSerialUtils.CacheWriteDouble(_evtDateMax, _cacheFileStream);
            CacheSerialUtils.CacheWriteLong(lIndexSize, _cacheFileStream);
        }
        #endregion


        public void SetCacheManager(ICacheContainerManager ccm)
        {
            // Assigns the same manager to every descendant.
            CacheContainerManager = ccm;
            foreach (var dec in _decoderOutputList)
            {
                dec.SetCacheManager(ccm);
            }
        }

        public string GetCacheContainerKey()
        {
            // For example parent "A" and name "B" give "A__B", and a root named "B" gives "__B".
            return ParentDecoderName + "__" + DecoderName;
        }

        public CDecoder Clone()
        {
            // Needs a public parameterless constructor on the concrete type.
            var result = Activator.CreateInstance(GetType()) as CDecoder;

            if (result == null)
            {
                return null;
            }

            // Copies only the name, entry file, output strategy and options; children, parent,
            // modes and cache state are not copied.
            result.DecoderName = this.DecoderName;
            result.EntryFileName = this.EntryFileName;
            result.EventToOutputStrategy = new CEventToOutputsStrategy(this.EventToOutputStrategy);
            if (this.DecoderOptions != null)
            {
                result.DecoderOptions = this.DecoderOptions.Clone();
            }

            return result;
        }

        public bool PreventDecoderToSendEventsToOutput
        {
            get
            {
                // Reads false when there is no strategy.
                return EventToOutputStrategy != null && EventToOutputStrategy.PreventSendEventsToOutput;
            }
            set
            {
                if (EventToOutputStrategy != null)
                {
                    EventToOutputStrategy.PreventSendEventsToOutput = value;
                }
                else
                {
                    // Without a strategy, one is created to hold the value.
                    EventToOutputStrategy = new CEventToOutputsStrategy(true, value, null);
                }
            }
        }


        #region ACL1 commands

        /// <summary>
        /// The ACL1 command hooks do nothing by default and return null for the frame lists.
        /// </summary>
        public virtual void Cmd_StopRead()
        {

        }

        public virtual List<string> GetReaderFrames()
        {
            return null;
        }

        public virtual List<string> GetCardFrames()
        {
            return null;
        }

        #endregion



        protected virtual void SetHeader(CEventBase eventBase)
        {
        }

        protected virtual void OnDecodingAborted()
        {
            // The handler is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a null call.
            var eventHandler = DecodingAborted;
            if (eventHandler != null)
                eventHandler(this, EventArgs.Empty);
        }

        public virtual void OnSourceDeviceChanged(SourceDeviceChangeEventArgs e)
        {
            // Raises the static event, so the constructor handler of every live decoder updates
            // its SourceDevice.
            var eventHandler = SourceDeviceChanged;
            if(eventHandler != null)
                eventHandler(this, e);
        }

        #region IDisposable

        /// <summary>
        /// Releases unmanaged resources
        /// </summary>
        ~CDecoder()
        {
            // The finalizer path releases only native resources, because managed objects may
            // already have been finalized.
            Dispose(false);
        }

        /// <summary>
        /// Free all the resources used by the instance
        /// </summary>
        public void Dispose()
        {
            // GC.SuppressFinalize skips the finalizer once cleanup has run.
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        private void Dispose(bool isDisposing)
        {
            // A second call returns at once, so Dispose can be called more than once.
            if (_isDisposed)
                return;

            if (isDisposing)
            {
                DisposeManagedResources();
            }

            DisposeNativeResources();

            _isDisposed = true;
        }

        protected virtual void DisposeNativeResources()
        {

        }

        protected virtual void DisposeManagedResources()
        {
            // Detaching from the static event lets the instance be collected; after that the
            // queue, cache stream and input stream are disposed.
            SourceDeviceChanged -= CDecoder_SourceDeviceChanged;

            if (this.ProducerConsumerQueue != null)
                this.ProducerConsumerQueue.Dispose();

            if (_cacheFileStream != null)
                _cacheFileStream.Dispose();

            if(_inputStream != null)
                _inputStream.Dispose();
        }
        #endregion


        public virtual void CreateDefaultDecoderOption()
        {
            // Replaces any options already set with a default instance.
            DecoderOptions = new CDefaultDecoderOption();
        }
    }
}
