/*
 * Parses each command-line argument into a dated frame event, then builds a two-level decoder tree
 * in which "Frames again" is the output of "Frames". It decodes the frames from the root, ends the
 * decoding, and waits for every decoder's queue. Each decoder hands its blocks to PrintBlock
 * through its output strategy. CFrameDecoder turns every incoming event into a new CEvent that
 * holds the sender label, the frame bytes and, for long enough frames, a CRC A check. Main returns
 * 1 as soon as any argument fails to parse, and 0 otherwise.
 */
using System;
using System.Collections.Generic;
using DecodeUtils;
using DecodeUtils.Enums;
using DecodeUtils.Events;

namespace DecodeExample
{
    /// <summary>
    /// Decodes each ISO 14443-A frame: its bytes, then the CRC A of frames longer than two bytes.
    /// </summary>
    public class CFrameDecoder : CDecoder
    {
        /// <summary>
        /// Nothing is reset here, because CFrameDecoder keeps no fields between decodings.
        /// </summary>
        public override void Init()
        {
        }

        /// <summary>
        /// Returns a new block with one decoded event per input event, in input order. An empty
        /// event list gives an empty block.
        /// </summary>
        public override CEventBlock Decode(CEventBlock eventBlock)
        {
            var decodedBlock = new CEventBlock();
            foreach (CEventBase frame in eventBlock.EventList)
            {
                var decodedFrame = new CEvent(frame);
                // The root node text is the sender's name followed by " frame".
                decodedFrame.ValueNode.Value = decodedFrame.Direction.Name() + " frame";
                CFrameTools.DisplayBytes(decodedFrame);
                // Frames of NbBytesCrc bytes or fewer get no CRC node, so a one-byte frame such as
                // PCD_A:26 is shown with its bytes only.
                if (decodedFrame.NBBytes > CCRCTools.NbBytesCrc)
                {
                    CCRCTools.AddCrc(decodedFrame, CCRCTools.ECrcType.CrcTypeA, 0);
                }
                decodedBlock.EventList.Add(decodedFrame);
            }
            return decodedBlock;
        }
    }

    public static class Program
    {
        /// <summary>
        /// Decodes the frames given as SENDER:HEX, for instance PCD_A:26 PICC_A:4400.
        /// </summary>
        public static int Main(string[] args)
        {
            // Frames are dated by their position in the argument list, so PCD_A:26 PICC_A:4400
            // gives dates 0 and 1.
            var frames = new List<CEventBase>();
            try
            {
                foreach (var arg in args)
                {
                    // The text before the first colon names the sender, and the text after the
                    // last colon is the hex data.
                    var parts = arg.Split(':');
                    var bytes = CByteTools.ConvertHexStringToBytes(parts[parts.Length - 1]);
                    // Enum.Parse throws on a sender name that ESender does not define, which sends
                    // control to the catch below.
                    var frame = new CEvent { Direction = Enum.Parse<ESender>(parts[0]), EventDate = frames.Count };
                    frame.WriteData(0, bytes, bytes.Length);
                    frames.Add(frame);
                }
            }
            catch (Exception ex)
            {
                // Any failing argument stops the program before anything is decoded; only the
                // exception message is printed.
                Console.WriteLine(ex.Message);
                return 1;
            }

            var decoders = new Dictionary<string, CDecoder>
            {
                { "Frames", new CFrameDecoder { DecoderName = "Frames" } },
                { "Frames again", new CFrameDecoder { DecoderName = "Frames again" } }
            };
            foreach (var decoder in decoders.Values)
            {
                // Each decoder needs its own queue before the tree is built, because Main later
                // waits on every queue.
                decoder.ProducerConsumerQueue = new ProducerConsumerQueue();
                decoder.EventToOutputStrategy = new CEventToOutputsStrategy(true, false, PrintBlock);
            }
            // The map goes from child name to parent names, so "Frames" is the root and "Frames
            // again" receives its blocks.
            TreeBuilderHelper.Build(decoders, new Dictionary<string, List<string>> { { "Frames again", new List<string> { "Frames" } } });

            var trace = new CTraceEvents();
            trace.EventsDecodedList[EProtocol.ISO_14443] = frames;
            var root = decoders["Frames"];
            // Only the root is handed the trace; the child gets its blocks through the tree.
            root.Decode(new List<CTraceEvents> { trace });
            // Sends the last block down the tree, which PrintBlock reports as "end of decoding".
            root.EndDecoding();
            foreach (var decoder in decoders.Values)
            {
                // Waiting on each queue, not only the root's, keeps Main from returning before the
                // child has printed.
                decoder.ProducerConsumerQueue.WaitUntilOver();
            }
            return 0;
        }

        private static void PrintBlock(object sender, CEventBlock block)
        {
            // The end block is reported by decoder name only; its events are not printed.
            if (block.IsLastBlock)
            {
                Console.WriteLine("{0}: end of decoding", block.DecoderName);
                return;
            }
            Console.WriteLine("{0}: block {1}", block.DecoderName, block.NumberOfBlock);
            foreach (var decodedEvent in block.EventList)
            {
                Console.Write(decodedEvent.ToString());
            }
        }
    }
}
