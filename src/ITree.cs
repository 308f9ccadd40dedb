/*
 * Read-only tree contract exposing the root node, maximum depth, and walks over every node.
 */
using System;
using System.Collections.Generic;


namespace DecodeUtils
{
    public interface ITree<out TNode> where TNode : class, ITreeNode<TNode>
    {
        TNode RootNode { get; }

        int MaxDepth { get; }

        IEnumerable<TNode> AllNodesByDepth { get; }

        void ActionOnAllNodesByDepth(Action<TNode> action);
    }
}
