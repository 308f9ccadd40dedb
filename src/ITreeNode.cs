/*
 * Two node contracts: a plain one with name, root flag and depth, and a covariant one adding typed
 * children and parent.
 */
namespace DecodeUtils
{
    public interface ITreeNode
    {
        string Name { get; }

        bool IsRootNode { get; }
        int Depth { get; }
    }

    public interface ITreeNode<out TNode> : ITreeNode where TNode : class, ITreeNode
    {
        System.Collections.Generic.IEnumerable<TNode> ChildrenNodes { get; }

        TNode ParentNode { get; }
    }
}
