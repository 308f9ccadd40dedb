/*
 * Provides test doubles for the decoding library and helpers that build frames for the tests.
 * CTestDecoder records a copy of every block it is given, under a lock so that the recording can
 * be read while queued decoding runs. It can be told to throw, and otherwise returns the same
 * events relabelled with OutputType; blocks passed to its output strategy are gathered in
 * ShownBlocks. The timing and linked-object subclasses add the serialization constructors, and
 * CFolderCacheContainer stores each cache key as a file in a temporary folder. Frames turns hex
 * text into events and places event lists into a trace by protocol position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using DecodeUtils.Enums;
using DecodeUtils.Events;
using MPCacheUtils.Interfaces;

namespace DecodeUtils.Tests
{
    /// <summary>
    /// The caller's part: a decoder that passes its events on, as a block of its output type.
    /// </summary>
    public class CTestDecoder : CDecoder
    {
        /// <summary>
        /// One entry per Decode call, holding a copy of that block's event list, so later changes
        /// to the caller's block do not alter the record.
        /// </summary>
        public readonly List<List<CEventBase>> ReceivedEvents = new List<List<CEventBase>>();
        /// <summary>
        /// Filled by the output strategy callback set in the named constructor; it stays empty for
        /// a decoder made with the parameterless constructor.
        /// </summary>
        public readonly List<CEventBlock> ShownBlocks = new List<CEventBlock>();
        public EDecoderType OutputType = EDecoderType.UNKNOWN;
        public bool ThrowOnDecode;

        public CTestDecoder()
        {
        }

        /// <summary>
        /// Only this constructor gives the decoder a queue and an output strategy, and WaitTree
        /// needs that queue.
        /// </summary>
        public CTestDecoder(string name, EDecoderType type = EDecoderType.UNKNOWN)
        {
            DecoderName = name;
            DecoderType = type;
            ProducerConsumerQueue = new ProducerConsumerQueue();
            // The callback locks ShownBlocks because it can be called on a thread other than the
            // test's.
            EventToOutputStrategy = new CEventToOutputsStrategy(true, false, (sender, block) => { lock (ShownBlocks) ShownBlocks.Add(block); });
        }

        public override void Init()
        {
        }

        /// <summary>
        /// Records the block first, so a block is recorded even when ThrowOnDecode makes the call
        /// fail.
        /// </summary>
        public override CEventBlock Decode(CEventBlock eventBlock)
        {
            lock (ReceivedEvents)
            {
                ReceivedEvents.Add(new List<CEventBase>(eventBlock.EventList));
            }
            if (ThrowOnDecode)
            {
                throw new InvalidOperationException("bad frame");
            }
            // Cache analysis runs only when the mode computed by FindDecoderMode includes
            // ModeToCache; CheckModes below triggers that computation.
            if (DecoderMode.HasFlag(DecodeUtils.DecStateMng.EDecoderModes.ModeToCache))
            {
                CacheAnalyzeBlock(eventBlock);
            }
            // The result is a new block holding the same event objects, with its type set from
            // OutputType (UNKNOWN unless a test sets it).
            var decoded = new CEventBlock { BlockType = OutputType };
            decoded.EventList.AddRange(eventBlock.EventList);
            return decoded;
        }

        /// <summary>
        /// Flattens the recorded blocks in arrival order; for example, blocks dated {1, 2} and then
        /// {3} give [1, 2, 3].
        /// </summary>
        public List<double> ReceivedDates()
        {
            lock (ReceivedEvents)
            {
                return ReceivedEvents.SelectMany(b => b).Select(e => e.EventDate).ToList();
            }
        }

        /// <summary>
        /// Exposes the base unlock and mode lookup so that tests can call them directly.
        /// </summary>
        public void Unlock(IEnumerable<string> licenses)
        {
            UnlockDecoder(licenses);
        }

        public void CheckModes()
        {
            FindDecoderMode();
        }

        /// <summary>
        /// Waits for this decoder's queue, then for those of its children, in tree order.
        /// </summary>
        public void WaitTree()
        {
            ProducerConsumerQueue.WaitUntilOver(TimeSpan.FromSeconds(30));
            // Each child is cast to CTestDecoder, so a child of any other type makes the loop
            // throw InvalidCastException.
            foreach (CTestDecoder child in ChildrenNodes)
            {
                child.WaitTree();
            }
        }
    }

    /// <summary>
    /// The caller's part: a filter that shows reader frames only.
    /// </summary>
    public class CReaderFilter : FilterAndTrigger
    {
        public CReaderFilter(CDecoderOptions options) : base(options)
        {
        }

        /// <summary>
        /// Keeps exactly the events for which IsTerminal returns true.
        /// </summary>
        protected override bool CompareEvenType(CEvent eventBase)
        {
            return eventBase.IsTerminal();
        }
    }

    /// <summary>
    /// The caller's part: a timing with the serialization constructor BinaryFormatter needs.
    /// </summary>
    [Serializable]
    public class CTestTiming : CEventTiming
    {
        public CTestTiming()
        {
        }

        public CTestTiming(CEventTiming timing) : base(timing)
        {
        }

        /// <summary>
        /// The constructor used when a serialized timing is read back.
        /// </summary>
        public CTestTiming(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public override CEventTiming Clone()
        {
            return new CTestTiming(this);
        }

        public override void Analyze()
        {
        }

        /// <summary>
        /// The detail is built from a temporary object through the copy constructor, and the copy
        /// is the one stored under the key and returned.
        /// </summary>
        public CEventTimingDetail AddDetail(string key, string name, double start, double end)
        {
            var detail = new CEventTimingDetail(new CEventTimingDetail { TimingName = name, TimingStartValue = start, TimingEndValue = end });
            TimingsDetails.Add(key, detail);
            return detail;
        }
    }

    /// <summary>
    /// The caller's part: a linked object with one value.
    /// </summary>
    [Serializable]
    public class CTestLinkedObject : CLinkedObject
    {
        public string Note { get; set; }

        public CTestLinkedObject()
        {
        }

        public CTestLinkedObject(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Creates a new object and carries over only Note.
        /// </summary>
        public override CLinkedObject Clone()
        {
            return new CTestLinkedObject { Note = Note };
        }
    }

    /// <summary>
    /// The caller's part: a cache container over a folder, a file a key; Dispose removes the folder.
    /// </summary>
    public class CFolderCacheContainer : ICacheContainerManager, IDisposable
    {
        /// <summary>
        /// Each instance creates its own uniquely named subfolder under the system temp folder when
        /// it is constructed.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory("decodeutils").FullName;

        public Stream GetFileStream(string key)
        {
            // OpenOrCreate creates an empty file for a key that does not exist, so ContainsKey
            // returns true after the first call for that key. The share flags let other handles
            // read, write or delete the file while this stream is open.
            return new FileStream(Path.Combine(_folder, key), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete);
        }

        public void RemoveKey(string key)
        {
            // File.Delete does not throw for a file that does not exist, so removing an absent key
            // does nothing.
            File.Delete(Path.Combine(_folder, key));
        }

        public bool ContainsKey(string key)
        {
            return File.Exists(Path.Combine(_folder, key));
        }

        public void Dispose()
        {
            // The recursive delete also removes every key file still in the folder.
            Directory.Delete(_folder, true);
        }
    }

    public static class Frames
    {
        /// <summary>
        /// The hex is converted by CByteTools.ConvertHexStringToBytes, which drops a trailing odd
        /// digit and throws on empty text, and is written from offset 0.
        /// </summary>
        public static CEvent Frame(ESender direction, string hex, double date = 0)
        {
            var frame = new CEvent { Direction = direction, EventDate = date };
            var bytes = CByteTools.ConvertHexStringToBytes(hex);
            frame.WriteData(0, bytes, bytes.Length);
            return frame;
        }

        /// <summary>
        /// List i is stored under protocols[i], so the first list goes to ISO_14443 and the second
        /// to Felica; a fifth list would index past the array and throw.
        /// </summary>
        public static CTraceEvents Trace(params List<CEventBase>[] protocolLists)
        {
            var trace = new CTraceEvents();
            var protocols = new[] { EProtocol.ISO_14443, EProtocol.Felica, EProtocol.Vicinity, EProtocol.NFC };
            for (int i = 0; i < protocolLists.Length; i++)
            {
                trace.EventsDecodedList[protocols[i]] = protocolLists[i];
            }
            return trace;
        }

        /// <summary>
        /// Makes one identical PCD_A frame per date. For example, Dated(1, 2) gives two events
        /// dated 1 and 2.
        /// </summary>
        public static List<CEventBase> Dated(params double[] dates)
        {
            return dates.Select(d => (CEventBase)Frame(ESender.PCD_A, "26", d)).ToList();
        }
    }
}
