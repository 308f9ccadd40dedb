using System;
using System.Linq;
using System.Collections.Generic;
using DecodeUtils.Events;
using DecodeUtils.DecStateMng;

namespace DecodeUtils
{
    /// <summary>
    /// A decoder strategy with OnDecodedEvent and OnDecodingEnded events.
    /// 
    /// Decoder strategy : it's used to define what will a decoder do when it finds a record.
    /// It can be sent to an output data node, serial port, card reader etc.
    /// </summary>
    public class CEventToOutputsStrategy
    {
        #region Properties
        /// <summary>
        /// Gets or set if it exists a callback method that execute OnPostDecoding
        /// </summary>
        public bool AtLeastOneCallback { get; set; }

        private bool _preventSendEventsToOutput;
        /// <summary>
        /// Gets or sets whether the decoding output events should be sent to that decoder's
        /// output channel.
        /// </summary>
        public bool PreventSendEventsToOutput
        {
            // A plain backing field, so the copy constructor can read it from another instance.
            get { return _preventSendEventsToOutput; }
            set { _preventSendEventsToOutput = value; }
        }

        private readonly Dictionary<CEventDecodedHandler, bool> _onDecodedEvents;

        /// <summary>
        /// The decoder name
        /// </summary>
        public string DecoderName { get; set; }
        #endregion Properties

        #region Events
        /// <summary>
        /// Delegate for when a decoding event has been decoded
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="ceventBlock">The decoded event</param>
        public delegate void CEventDecodedHandler(object sender, CEventBlock ceventBlock);

        private event EventHandler EvtDecodingStartedImpl;

        /// <summary>
        /// Decoding has started event
        /// </summary>
        public event EventHandler EvtDecodingStarted
        {
            add { EvtDecodingStartedImpl += value; }
            remove { EvtDecodingStartedImpl -= value; }
        }


        private event EventHandler EvtDecodingEndedImpl;

        /// <summary>
        /// Decoding has ended event
        /// </summary>
        public event EventHandler EvtDecodingEnded
        {
            add { EvtDecodingEndedImpl += value; }
            remove { EvtDecodingEndedImpl -= value; }
        }
        #endregion

        #region Public Methods
        public void AddDecodedEvent(CEventDecodedHandler handler, bool showDecodedEvent = true)
        {
            // Handlers count as the same when their Method matches, whatever their target. A
            // second delegate for the same method on another instance only updates the flag of the
            // first one registered and is never called itself. A null handler throws here.
            if (_onDecodedEvents.Any(p => p.Key.Method == handler.Method))
            {
                var oldKey = _onDecodedEvents.FirstOrDefault(p => p.Key.Method == handler.Method).Key;
                // The old key is reused, so the registered delegate instance does not change.
                _onDecodedEvents[oldKey] = showDecodedEvent;
            }
            else
            {
                _onDecodedEvents.Add(handler, showDecodedEvent);
            }

            // This is recomputed after every change. AtLeastOneCallback is true only while some
            // handler has its flag set.
            this.AtLeastOneCallback = _onDecodedEvents.Any(t => t.Value);
        }
        #endregion

        #region Constructors
        public CEventToOutputsStrategy()
        {
            this._onDecodedEvents = new Dictionary<CEventDecodedHandler, bool>();
            this._preventSendEventsToOutput = false;
        }
        public CEventToOutputsStrategy(bool showDecodedEvent, bool preventSendEventsToOutput, CEventDecodedHandler eventDecodedHandler)
            : this()
        {
            this._preventSendEventsToOutput = preventSendEventsToOutput;
            // The handler, if any, is registered through AddDecodedEvent, so AtLeastOneCallback is
            // set as well.
            if (eventDecodedHandler != null)
            {
                AddDecodedEvent(eventDecodedHandler, showDecodedEvent);
            }
        }

        public CEventToOutputsStrategy(CEventToOutputsStrategy decoderStrategy)
            : this()
        {
            if (decoderStrategy != null)
            {
                this._preventSendEventsToOutput = decoderStrategy._preventSendEventsToOutput;

                if (decoderStrategy._onDecodedEvents.Count > 0)
                {
                    // This is a new dictionary holding the same delegates and flags. Later
                    // AddDecodedEvent calls on either strategy do not affect the other.
                    this._onDecodedEvents = new Dictionary<CEventDecodedHandler, bool>(decoderStrategy._onDecodedEvents);
                    this.AtLeastOneCallback = _onDecodedEvents.Any(t => t.Value);
                }
            }
        }
        #endregion

        #region Handlers
        /// <summary>
        /// Handles the OnDecodedEvent
        /// </summary>
        /// <param name="ceventBlock">the decoded event</param>
        /// <param name="decoder"></param>
        public void OnDecodedEvent(CEventBlock ceventBlock, CDecoder decoder)
        {
            // Cache saving runs before the handler check. An event is therefore cached in this
            // mode even when no handler is registered.
            if (CDecoder.CacheSaveMode == ECacheSaveMode.OnDecodedEvent && (decoder.DecoderMode & EDecoderModes.ModeToCache) != 0)
            {
                decoder.SaveCacheData(ceventBlock);
            }

            if (this._onDecodedEvents == null || this._onDecodedEvents.Count == 0)
            {
                return;
            }

            foreach (var handler in this._onDecodedEvents)
            {
                // A handler runs only if its show flag is set and the decoder is in viewer mode.
                // The mode is read again for each event.
                if (handler.Value && (decoder.DecoderMode & EDecoderModes.ModeToViewer) != 0)
                {
                    // The strategy, not the decoder, is passed as the sender.
                    handler.Key(this, ceventBlock);
                }
            }
        }

        /// <summary>
        /// Handles the EvtDecodingStarted event
        /// </summary>
        public void OnDecodingStarted()
        {
            if (EvtDecodingStartedImpl != null)
                EvtDecodingStartedImpl(this, new EventArgs());
        }

        /// <summary>
        /// Handles the EvtDecodingEnded event
        /// </summary>
        public void OnDecodingEnded()
        {
            if (EvtDecodingEndedImpl != null)
                EvtDecodingEndedImpl(this, new EventArgs());
        }
        #endregion
    }
}
