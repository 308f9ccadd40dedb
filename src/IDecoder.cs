/*
 * Contract for disposable, clonable tree-node decoders that test and decode event blocks.
 */
using System;
using DecodeUtils.Events;


namespace DecodeUtils
{
    public interface IDecoder<out TDecoder> : IDisposable, ITreeNode<TDecoder>, ICloneable<TDecoder> where TDecoder : class, ITreeNode
    {
        CEventBlock Decode(CEventBlock eventBlock);
        bool CanDecode(CEventBlock eventBlock);
    }
}
