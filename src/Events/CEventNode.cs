/*
 * Holds one node of the tree showing an event's decoded values: display and short values, a type,
 * an optional status, children, a parent link and the byte span the node covers. The AddChild
 * overloads set the parent and start the child at the parent's first byte index plus the bytes the
 * parent already covers. They then push the child's byte count up through every ancestor with
 * AddNbBytes. Status lookups walk the tree depth-first and can store a found child status on the
 * searched node, and Dispose tears the tree down from the node it is called on.
 */
using DecodeUtils.XML;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DecodeUtils.Events
{
    [System.Serializable]
    public class CEventNode
    {
        /// <summary>
        /// EVENT_TIMING marks the subtree CEvent.AddTimingNode builds; no constructor sets the
        /// type, so other nodes keep EVENT_DETAIL.
        /// </summary>
        public enum ENodeType
        {
            EVENT_DETAIL = 0,
            EVENT_TIMING = 1
        }

        private CEventNodeType _eventNodeType;
        private CEventNodeStatus _nodeStatus;
        private List<CEventNode> _nodes;
        private string _shortValue;
        private string _value;
        private int _firstByteIndex;
        private int _nbByte;
        private ENodeType _nodeType;
        [XmlIgnore]
        private CEventNode _parentNode;

		private bool _alreadyDisposed;

		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		public string ShortValue
		{
			get { return _shortValue; }
			set { _shortValue = value; }
		}

		public List<CEventNode> Nodes
		{
			get { return _nodes; }
			set { _nodes = value; }
		}

        [XmlIgnore]
	    public CEventNodeType EventNodeType
	    {
	        get { return _eventNodeType; }
	        set { _eventNodeType = value; }
	    }

	    /// <summary>
	    /// Returning null when there is no type leaves the EventNodeType element out of the XML.
	    /// </summary>
	    [XmlElement("EventNodeType")]
	    public CEventNodeTypeSerializer XmlEventNodeType
	    {
	        get
	        {
	            if (EventNodeType != null)
	            {
	                return new CEventNodeTypeSerializer(EventNodeType);
	            }
	            return null;
	        }
	        set { _eventNodeType = value.EventNodeType; }
	    }

        public int NBBytes
        {
            get { return _nbByte; }
            set { _nbByte = value; }
        }

	    public int FirstByteIndex
	    {
	        get { return _firstByteIndex; }
	        set { _firstByteIndex = value; }
	    }

		/// <summary>
		/// Marked XmlIgnore, so serialization runs downward only and nodes read back from XML have
		/// a null parent.
		/// </summary>
		[XmlIgnore]
		public CEventNode ParentNode
		{
			get { return _parentNode; }
			set { _parentNode = value; }
		}

        public ENodeType NodeType
        {
            get { return _nodeType; }
            set { _nodeType = value; }
        }

        [XmlIgnore]
        public CEventNodeStatus EventNodeStatus
        {
            get { return _nodeStatus; }
            set { _nodeStatus = value; }
        }

        [XmlElement("EventNodeStatus")]
        public CEventNodeStatusSerializer XmlEventNodeStatus
        {
            get
            {
                if (EventNodeStatus == null)
                    return null;
                return new CEventNodeStatusSerializer(EventNodeStatus);
            }
            set { _nodeStatus = value.EventNodeStatus; }
        }

        public CEventNode()
            : this(string.Empty, string.Empty, new CEventNodeType(), null, 0, null, 0, null)
        {
        }

        /// <summary>
        /// Copies values, byte span and parent reference, reuses the same type object and clones
        /// the status; the new list holds the same child objects, still pointing at their original
        /// parent.
        /// </summary>
        public CEventNode(CEventNode eventNode) :
            this(eventNode.Value, eventNode.ShortValue, eventNode.EventNodeType, eventNode.Nodes, eventNode.NBBytes, eventNode.ParentNode, eventNode._firstByteIndex, eventNode.EventNodeStatus)
        {
        }

        public CEventNode(string value)
            : this(value, value, new CEventNodeType(), null, 0, null, 0, null)
        {
        }

        public CEventNode(string value, string shortValue)
            : this(value, shortValue, new CEventNodeType(), null, 0, null, 0, null)
        {
        }

        public CEventNode(string value, string shortValue, CEventNodeType eventNodeType,
            List<CEventNode> eventNodes, int nbBytes, CEventNode parentNode, int firstByteIndex, CEventNodeStatus eventNodeStatus)
        {
            this._value = value;
            this._shortValue = shortValue;
            this._eventNodeType = eventNodeType;
            // A null or empty list becomes a fresh empty list, so Nodes is non-null after
            // construction.
            if (eventNodes != null && eventNodes.Count > 0)
            {
                _nodes = new List<CEventNode>(eventNodes);
            }
            else
                _nodes = new List<CEventNode>();

            this._nbByte = nbBytes;
            this._parentNode = parentNode;
            this._firstByteIndex = firstByteIndex;
            if (eventNodeStatus != null)
                this._nodeStatus = eventNodeStatus.Clone();
        }

        /// <summary>
        /// Adds to this node and every ancestor up to the root, so a parent's NBBytes covers its
        /// whole subtree: a child gaining 3 raises its parent and grandparent by 3 each.
        /// </summary>
        public void AddNbBytes(int nbBytesToAdd)
        {
            this.NBBytes += nbBytesToAdd;
            if (this.ParentNode != null)
            {
                this.ParentNode.AddNbBytes(nbBytesToAdd);
            }
        }

        public CEventNode AddChild(string value, CEventNodeType eventNodeType, int nbBytes)
        {
            var newChild = AddChild(value, nbBytes);
            newChild.EventNodeType = eventNodeType;
            return newChild;
        }

        /// <summary>
        /// Appends a copy that keeps its own NBBytes and starts after the bytes this node covered
        /// before the call, then grows this node and its ancestors. Example: this node at index 4
        /// covering 2 bytes, given a 3-byte node, puts the copy at 6 and this node at 5 bytes. A
        /// status on the given node replaces this node's status with a clone, and a null node
        /// yields null.
        /// </summary>
        public CEventNode AddChild(CEventNode valueNode)
        {
            CEventNode newChild = null;
            if (valueNode != null)
            {
                newChild = new CEventNode(valueNode) { ParentNode = this, _firstByteIndex = this._firstByteIndex + NBBytes };
                this.AddNbBytes(valueNode.NBBytes);
                this.Nodes.Add(newChild);
                if (valueNode.EventNodeStatus != null)
                {
                    this.EventNodeStatus = valueNode.EventNodeStatus.Clone();
                }
            }
            return newChild;
        }

        public CEventNode AddChild(string value)
        {
            return AddChild(value, 0);
        }

        public CEventNode AddChild(string value, CEventNodeType eventNodeType)
        {
            return AddChild(value, eventNodeType, 0);
        }

        /// <summary>
        /// Appends at the end; with null Nodes the index is 0 and the next overload creates the
        /// list.
        /// </summary>
        public CEventNode AddChild(string value, int nbBytes)
        {
            int indNode = 0;
            if (Nodes != null)
            {
                indNode = Nodes.Count;
            }
            return this.AddChild(value, nbBytes, indNode);
        }

        public CEventNode AddChild(string value, int nbBytes, int indexNode)
        {
            return this.AddChild(value, nbBytes, indexNode, new CEventNodeType());
        }

        public CEventNode AddChild(string value, int nbBytes, int indexNode, CEventNodeType eventNodeType)
        {
            // The initializer sets ParentNode before AddNbBytes, so the child's bytes reach every
            // ancestor: adding A with 2 bytes and then B with 3 to an empty node at 0 puts A at 0,
            // B at 2 and the parent at 5 bytes.
            var node = new CEventNode(value) { ParentNode = this, EventNodeType = eventNodeType, _firstByteIndex = _firstByteIndex + NBBytes };
            node.AddNbBytes(nbBytes);
            if (Nodes == null)
            {
                Nodes = new List<CEventNode>();
            }
            // An index above the count makes List.Insert throw; inserting before existing children
            // leaves their FirstByteIndex unchanged.
            Nodes.Insert(indexNode, node);
            return node;
        }

        public override string ToString()
        {
            return ToStringWithTab("");
        }

        /// <summary>
        /// Each child gets the current indent plus one tab and recurses one tab deeper, so root R,
        /// child C and grandchild G give "+R\n\t+C\n\t\t+G\n".
        /// </summary>
        private string ToStringWithTab(string tabsString)
        {
            string toString = "+" + this.Value + "\n";

            if (this.Nodes != null && this.Nodes.Count > 0)
            {
                foreach (CEventNode node in this.Nodes)
                {
                    toString = toString + tabsString + "\t" + node.ToStringWithTab(tabsString + "\t");
                }
            }

            return toString;
        }

        /// <summary>
        /// If the event has a status contained in the Value Node return this one,
        /// otherwise return empty
        /// </summary>
        /// <returns></returns>
        public string GetEventStatusLabel()
        {
            // An own status with a description wins. Otherwise children are scanned in order, and
            // the first child with a described status gives the result directly. Failing that,
            // each child's subtree is searched, and on a hit that child's status reference is
            // stored here, which also changes what XmlEventNodeStatus writes. The result is empty
            // when nothing has a description.
            var result = string.Empty;
            if (this.EventNodeStatus == null || string.IsNullOrEmpty(this.EventNodeStatus.StatusDescription))
            {
                if (this.Nodes != null && this.Nodes.Count > 0)
                {
                    foreach (CEventNode node in this.Nodes)
                    {
                        if (node.EventNodeStatus != null && !string.IsNullOrEmpty(node.EventNodeStatus.StatusDescription))
                        {
                            result = node.EventNodeStatus.StatusDescription;
                            break;
                        }

                        result = node.GetEventStatusLabel();
                        if (result != string.Empty)
                        {
                            this.EventNodeStatus = node.EventNodeStatus;
                            break;
                        }
                    }
                }
            }

            if (this.EventNodeStatus != null && !string.IsNullOrEmpty(this.EventNodeStatus.StatusDescription))
            {
                result = this.EventNodeStatus.StatusDescription;
            }

            return result;
        }

        /// <summary>
        /// If the event has a status contained in the Value Node return this one,
        /// otherwise return empty
        /// </summary>
        /// <returns></returns>
        public string GetErrorIfExists(string statusName)
        {
            // Same search keyed on StatusName. With children and no described status of that name
            // here, the loop's result returns at once, empty when nothing matched; a found status
            // is stored here only when this node had no described status.
            var result = string.Empty;
            var hasStatus = this.EventNodeStatus != null && !string.IsNullOrEmpty(this.EventNodeStatus.StatusDescription);
            if (!hasStatus || !this.EventNodeStatus.StatusName.Equals(statusName))
            {
                if (this.Nodes != null && this.Nodes.Count > 0)
                {
                    foreach (CEventNode node in this.Nodes)
                    {
                        if (node.EventNodeStatus != null && node.EventNodeStatus.StatusName.Equals(statusName))
                        {
                            result = node.EventNodeStatus.StatusDescription;
                            break;
                        }

                        result = node.GetErrorIfExists(statusName);
                        if (result != string.Empty)
                        {
                            if (!hasStatus)
                            {
                                this.EventNodeStatus = node.EventNodeStatus;
                            }
                            break;
                        }
                    }
                    return result;
                }
            }

            if (this.EventNodeStatus != null && this.EventNodeStatus.StatusName.Equals(statusName))
            {
                result = this.EventNodeStatus.StatusDescription;
            }

            return result;
        }

        /// <summary>
        /// Search for the first child node containing the given name as value node type
        /// </summary>
        /// <param name="nodeName">The name of the node type</param>
        /// <returns>The first child node containing the good value</returns>
        public CEventNode FindFirst(string nodeName)
        {
            // Pre-order: this node is tested before its children, and children in list order; null
            // when no type name equals nodeName.
            if (EventNodeType != null && EventNodeType.EventNodeType.Equals(nodeName))
            {
                return this;
            }

            CEventNode foundNode = null;
            if (Nodes != null && Nodes.Count > 0)
            {
                foreach (var node in Nodes)
                {
                    foundNode = node.FindFirst(nodeName);
                    if (foundNode != null)
                        break;
                }
            }

            return foundNode;
        }

        /// <summary>
        /// Dispose the node
        /// </summary>
        public void Dispose()
        {
			// The flag makes repeat calls no-ops. This matters because copies share child objects,
			// and disposing here also disposes those children in every tree that shares them.
			if (_alreadyDisposed)
				return;
			_alreadyDisposed = true;

            if (Nodes != null)
            {
                foreach (CEventNode node in Nodes)
                {
					if (node != null)
					{
						node.Dispose();
					}
                }
                Nodes.Clear();
            }
            Nodes = null;
            Value = null;
            ShortValue = null;
            EventNodeStatus = null;
            EventNodeType = null;
            ParentNode = null;
        }
    }
}
