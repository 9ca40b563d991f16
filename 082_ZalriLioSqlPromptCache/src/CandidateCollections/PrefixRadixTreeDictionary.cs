using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace ZalriLio.SqlPrompt.Cache.CandidateCollections
{
/// <summary>
/// Tree implementation of ITrie
/// </summary>
public class PrefixRadixTreeDictionary<T> : Metadata.ITrie<T> where T : class
{
	/// <summary>
	/// Static, so this node count is shared by every instance and every T that uses the same closed
	/// generic type, and Clear on any one of them resets it for all.
	/// </summary>
	static int _numberOfNodes;
	readonly bool _caseSensitive;
	/// <summary>
	/// Cache of the last key looked up or added and the node found for it, which may be null. It
	/// lets a repeated lookup of the same key skip the tree walk.
	/// </summary>
	KeyValuePair<string, Node> _recentNode;
	Node _root;
	int _count;

	public PrefixRadixTreeDictionary()
	{
		// A null node is cached for the empty key, so until something else is looked up, a lookup
		// of "" returns null instead of the root.
		_recentNode = new KeyValuePair<string, Node>("", null);
		_root = new Node(string.Empty);
	}

	public PrefixRadixTreeDictionary(bool isCaseSensitive)
	{
		_recentNode = new KeyValuePair<string, Node>("", null);
		_root = new Node(string.Empty);
		_caseSensitive = isCaseSensitive;
	}

	public bool ContainsKey(string key)
	{
		var node = FindNode(key);
		if (node == null)
		{
			return false;
		}
		return node.Value != null;
	}

	public void Add(string key, T value)
	{
		if (!_caseSensitive)
		{
			// Keys are lowered on the way in whenever the tree is not case sensitive, and every
			// lookup lowers them the same way, so stored keys and searched keys always agree.
			key = key.ToLower();
		}
		// Throws if the key already holds a non-null value. Count goes up on every call that does
		// not throw, even when the value is null.
		var addedNode = _root.Add(key, value);
		// The key that was just added points at its new node, so an immediate lookup of it uses
		// the cache.
		_recentNode = new KeyValuePair<string, Node>(key, addedNode);
		_count++;
	}

	public bool TryGetValue(string key, out T value)
	{
		var node = FindNode(key);
		if (node == null || node.Value == null)
		{
			value = default(T);
			return false;
		}
		value = node.Value;
		return true;
	}

	public T this[string key]
	{
		get
		{
			var node = FindNode(key);
			if (node == null)
			{
				return default(T);
			}
			return node.Value;
		}
		set
		{
			if (!_caseSensitive)
			{
				key = key.ToLower();
			}
			// The key must already exist, because the result of FindNode is used without a null
			// check.
			var existedNode = FindNode(key);
			existedNode.Value = value;
		}
	}

	public T Find(string key)
	{
		var node = FindNode(key);
		if (node != null)
		{
			return node.Value;
		}
		return default(T);
	}

	Node FindNode(string key)
	{
		if (!_caseSensitive)
		{
			key = key.ToLower();
		}
		// The cache is keyed on the lowered key, so "Foo" and "foo" share one entry in a
		// case-insensitive tree.
		if (_recentNode.Key == key)
		{
			return _recentNode.Value;
		}
		Node result = _root.Find(key);
		_recentNode = new KeyValuePair<string, Node>(key, result);
		return result;
	}

	public IEnumerable<T> PrefixFind(string keyPrefix)
	{
		if (!_caseSensitive)
		{
			keyPrefix = keyPrefix.ToLower();
		}
		var node = _root.PrefixFind(keyPrefix);
		if (node == null)
		{
			yield break;
		}
		var elements = node.GetItems();
		foreach (var element in elements)
		{
			yield return element;
		}
	}

public IEnumerable<T> PrefixFind(string keyPrefix, bool caseSensitive)
{
    // Case-insensitive search inside a case-sensitive tree has to follow both cases of each
    // letter, so it can end at several nodes.
    if (!caseSensitive && _caseSensitive)
    {
        keyPrefix = keyPrefix.ToLower();
        IList<Node> nodes = _root.PrefixFindCaseInsensitive(keyPrefix);

        foreach (var node in nodes)
        {
            foreach (var element in node.GetItems())
            {
                yield return element;
            }
        }
    }
    else
    {
        if (!_caseSensitive)
        {
            keyPrefix = keyPrefix.ToLower();
        }
        var node = _root.PrefixFind(keyPrefix);
        if (node == null)
        {
            yield break;
        }
        var elements = node.GetItems();

        foreach (var element in elements)
        {
            yield return element;
        }
    }
}

	public void Clear()
	{
		_root = null;
		_root = new Node(string.Empty);
		_count = 0;
		// The reset is static and affects the count reported for all instances.
		_numberOfNodes = 0;
		_recentNode = new KeyValuePair<string, Node>();
		_recentNode = new KeyValuePair<string, Node>("", null);
	}

	public IEnumerable<T> Values
	{
		get { return _root.GetItems(); }
	}

	public int Count
	{
		get { return _count; }
	}

	public static int NumberOfNodes
	{
		get { return _numberOfNodes; }
	}

	public override string ToString()
	{
		return _root.ToString();
	}

	class Node
	{
		T _value;
		/// <summary>
		/// Each child is keyed by the first character of its edge. The node's label holds the rest
		/// of that edge, so the full key is the child key plus the label. For example, "donut"
		/// added to an empty root becomes child 'd' with the label "onut".
		/// </summary>
		SortedList<char, Node> _childNodes;
		string _label;

		public Node(string prefix)
		{
			_value = null;
			_label = prefix;
		}

		string ToString(int level)
		{
			var sb = new StringBuilder();
			sb.Append("Node (");
			sb.Append(_label);
			sb.Append(")=");
			if (_value == null)
			{
				sb.AppendLine("null");
			}
			else
			{
				sb.AppendLine(_value.ToString());
			}
			if (_childNodes != null)
			{
				foreach (var childNode in _childNodes)
				{
					sb.Append(' ', level);
					sb.Append(childNode.Key);
					sb.Append(" ->");
					sb.Append(childNode.Value.ToString(level + 1));
				}
			}
			return sb.ToString();
		}

		public override string ToString()
		{
			return ToString(0);
		}

		/// <summary>
		/// Adds the key into the Tree, if it is not in the tree
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public Node Add(string key, T value)
		{
			// If the key ends inside an existing label, the node is split first, so the node
			// returned always ends exactly at the key.
			Node addedNode = GetNodeForKey(key);
			if (addedNode.Value != null)
			{
				throw new Exception(String.Format("Trying to override a key: '{0}'", key));
			}
			addedNode.Value = value;
			return addedNode;
		}

		Node GetNodeForKey(string key)
		{
			Node currentNode = this;
			Node childNode = null;
			int keyIdx = 0;
			while (keyIdx < key.Length)
			{
				char ch = key[keyIdx];
				if (currentNode._childNodes == null)
				{
					currentNode._childNodes = new SortedList<char, Node>(GetComparer());
				}

				if (!currentNode._childNodes.TryGetValue(ch, out childNode))
				{
					// No child starts with this character, so one new leaf keeps the whole
					// remainder of the key as its label.
					childNode = new Node(key.Substring(keyIdx + 1, key.Length - keyIdx - 1));
					_numberOfNodes++;
					currentNode._childNodes.Add(ch, childNode);
					return childNode;
				}

				if (childNode._label.Length > 0)
				{
					int jdx = 0;
					keyIdx++;
					for (; jdx < childNode._label.Length && keyIdx < key.Length; jdx++, keyIdx++)
					{
						if (childNode._label[jdx] != key[keyIdx])
						{
							break;
						}
					}
					if (keyIdx == key.Length && jdx == childNode._label.Length)
					{
						return childNode;
					}
					// The key runs out partway through the label. For example, "do" added over
					// child 'd' with label "onut" leaves 'd' with label "o" and a new child 'n'
					// with label "ut". The 'n' child takes over the old value and children, and
					// the 'd' node is returned to hold the new value.
					if (keyIdx == key.Length)
					{
						//key is a prefix of the child label, so we need to split the child and add the remainder
						string newLabel = childNode._label.Substring(jdx + 1, childNode._label.Length - jdx - 1); //The rest  of the label
						char labelChar = childNode._label[jdx];

						//Create a new node (P2) with the remainder of the existing prefix
						var alternateChildNode = new Node(newLabel);
						_numberOfNodes++;

						//move the value from child node to the new child node - C
						alternateChildNode.Value = childNode.Value; //Move the value across to the new child, it is at the end of the label
						alternateChildNode._childNodes = childNode._childNodes; //Copy all the nodes from the child to the new child

						//Modify the child so that we don't store the values. - P1
						childNode._label = childNode._label.Remove(jdx); // Remove everything from the start of the label shared woth the key - "donu"
						childNode.Value = default(T); //Clear the value from the Child.
						childNode._childNodes = new SortedList<char, Node>(GetComparer()); //Reset the child list
						childNode._childNodes.Add(labelChar, alternateChildNode); //Add the original child to the childNodes - "t"

						return childNode;
					}
					// The whole label matched but the key goes on. If no child starts with the
					// next character, a leaf is added. Otherwise the loop carries on from that
					// child, with keyIdx already pointing at that character.
					if (jdx == childNode._label.Length)
					{
						if (childNode._childNodes == null || !childNode._childNodes.ContainsKey(key[keyIdx]))
						{
							string label = key.Substring(keyIdx + 1, key.Length - keyIdx - 1);
							if (childNode._childNodes == null)
							{
								childNode._childNodes = new SortedList<char, Node>(GetComparer());
							}

							var alternateChildNode = new Node(label);
							childNode._childNodes.Add(key[keyIdx], alternateChildNode);
							_numberOfNodes++;
							return alternateChildNode;
						}
					}
					else if (jdx >= 0)
					{
						char childFirstLabelChar = childNode._label[jdx];
						string childNewLabel = childNode._label.Substring(jdx + 1, childNode._label.Length - jdx - 1);

						var child = new Node(childNewLabel); //for example "onut"
						_numberOfNodes++;
						child._value = childNode._value; //Move the value across to the new child, it is at the end of the label
						child._childNodes = childNode._childNodes; //Copy all the nodes from the child to the new child

						//Modify the child so that we don't store the values. P1
						childNode._label = childNode._label.Remove(jdx); // for example "do"
						childNode.Value = default(T); //Clear the value from the Child.
						childNode._childNodes = new SortedList<char, Node>(GetComparer()); //Reset the child list
						childNode._childNodes.Add(childFirstLabelChar, child); //Add the original child to the childNodes, if there 
						//are no children for a node, the value is used and the label is discarded

						//Need to append the remainder of the key we're trying to add to the new node
						string remainderLabel = key.Substring(keyIdx + 1, key.Length - keyIdx - 1);
						var remainderChild = new Node(remainderLabel); //for example "nte"
						_numberOfNodes++;
						childNode._childNodes.Add(key[keyIdx], remainderChild);
						return remainderChild;
					}
					currentNode = childNode;
				}
				else
				{
					currentNode = childNode;
					keyIdx++;
					continue;
				}
			}
			return currentNode;
		}

private static IComparer<char> GetComparer()
{
	// Children are ordered A, a, B, b and so on. Different characters never compare equal, so 'a'
	// and 'A' stay separate keys. For 'a' and 'A' the result is 'a' - 'A' = 32.
	return CaseInsensitiveComparer.Instance;
}

public bool AddRange(string key, T value)
{
	return false;
}

		/// <summary>
		/// Finds the node that matches this key as it's prefix with case sensitive compare
		/// </summary>
		/// <param name="keyPrefix"></param>
		/// <returns></returns>
		public Node PrefixFind(string keyPrefix)
		{
			if (keyPrefix.Length == 0)
			{
				return this;
			}
			Node currentNode = this;
			Node parentNode = null;
			for (int keyIdx = 0; keyIdx < keyPrefix.Length; keyIdx++)
			{
				char ch = keyPrefix[keyIdx];
				if (currentNode._childNodes == null || !currentNode._childNodes.TryGetValue(ch, out parentNode))
				{
					return null;
				}
				// The prefix may end inside a label, in which case the node that owns that label
				// is returned. Every key below that node still starts with the prefix.
				for (int jdx = 0; jdx < parentNode._label.Length && keyIdx + 1 < keyPrefix.Length; jdx++, keyIdx++)
				{
					if (keyPrefix[keyIdx + 1] != parentNode._label[jdx])
					{
						return null;
					}
				}
				currentNode = parentNode;
			}
			return currentNode;
		}

public IList<Node> PrefixFindCaseInsensitive(string keyPrefix)
{
	var stack = new Stack <KeyValuePair<int, Node>>();
	IList<Node> allNodes = new List<Node>();
	if (keyPrefix.Length == 0)
	{
		allNodes.Add(this);
		return allNodes;
	}
	// Each stack entry pairs a node with the index of the next prefix character to match at that
	// node.
	stack.Push(new KeyValuePair<int, Node>(0, this));

	while (stack.Count > 0)
	{
		KeyValuePair<int, Node> nodeKeyIdxPair = stack.Pop();
		Node currentNode = nodeKeyIdxPair.Value;
		int startingIndex = nodeKeyIdxPair.Key;

		Node clashedNode;
		int keyIdx;
		char prefixCharLower = char.ToLower(keyPrefix[startingIndex]);

		// Only letters can be treated as clashed so trying to upper that lowercase symbol
		// for finding node with this uppercase symbol directly if it's a letter
		if (char.IsLetter(prefixCharLower) && char.ToUpper(prefixCharLower) != prefixCharLower)
		{
			char prefixCharOpposite = char.ToUpper(prefixCharLower);
			keyIdx = CheckFoundNode(keyPrefix, prefixCharOpposite, startingIndex, currentNode, out clashedNode);

			if (clashedNode != null)
			{
				// If that's the last symbol - the clashedNode is the result node
				if (keyIdx + 1 == keyPrefix.Length)
				{
					allNodes.Add(clashedNode);
				}
				else
				{
					// Otherwise it's not, go ahead from that symbol and find node further for that key
					// We've already traversed through keyIdx symbol of current key, so increasing index
					stack.Push(new KeyValuePair<int, Node>(keyIdx + 1, clashedNode));
				}
			}
		}

		// Finding node for symbol in keyPrefix at index startingIndex directly, no confusion may occur
		keyIdx = CheckFoundNode(keyPrefix, prefixCharLower, startingIndex, currentNode, out clashedNode);

		if (clashedNode != null)
		{
			// If that's the last symbol - the clashedNode is the result node
			if (keyIdx + 1 == keyPrefix.Length)
			{
				allNodes.Add(clashedNode);
			}
			else
			{
				// Otherwise it's not, go ahead from that symbol and find node further for that key
				// We've already traversed through keyIdx symbol of current key, so increasing index
				stack.Push(new KeyValuePair<int, Node>(keyIdx + 1, clashedNode));
			}
		}
	}

	return allNodes;
}

private int CheckFoundNode(string key, char ch, int keyIdx, Node currentNode, out Node result)
{
	// Trying to find the right node for ch. In success we firstly have to check the child node we've been
	// entered, and if it's have no such value then we should try to find it throught child nodes
	if (currentNode._childNodes != null && currentNode._childNodes.TryGetValue(ch, out result))
	{
		for (int jdx = 0; jdx < result._label.Length && keyIdx + 1 < key.Length; jdx++, keyIdx++)
		{
			// The key has already been lowered, so each label character is lowered as well before
			// they are compared.
			char currentCaseInsensitiveSymbol = char.ToLower(result._label[jdx]);

			// As we're searching case insensitively, all symbols should be the same if we've found something
			if (key[keyIdx + 1] != currentCaseInsensitiveSymbol)
			{
				result = null;
				return keyIdx;
			}
		}

		return keyIdx;
	}
	result = null;
	return keyIdx;
}

		/// <summary>
		/// Finds the exact location of the key (match whole key) using case sensitive compare
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public Node Find(string key)
		{
			if (key.Length == 0)
			{
				return this;
			}
			Node currentNode = this;
			Node parentNode = null;
			for (int keyIdx = 0; keyIdx < key.Length; keyIdx++)
			{
				char ch = key[keyIdx];
				if (currentNode._childNodes == null || !currentNode._childNodes.TryGetValue(ch, out parentNode))
				{
					return null;
				}
				int jdx = 0;
				for (jdx = 0; jdx < parentNode._label.Length && keyIdx + 1 < key.Length; jdx++, keyIdx++)
				{
					if (key[keyIdx + 1] != parentNode._label[jdx])
					{
						return null;
					}
				}
				// Unlike PrefixFind, the key has to end exactly at the end of a label, not inside
				// one.
				if (jdx != parentNode._label.Length)
				{
					return null;
				}
				currentNode = parentNode;
			}
			return currentNode;
		}

public IEnumerable<T> GetItems()
{
	var stack = new Stack<Node>();
	stack.Push(this);
	while (stack.Count > 0)
	{
		var node = stack.Pop();
		if (node.Value != null)
		{
			yield return node.Value;
		}
		if (node._childNodes != null)
		{
			var nodes = node._childNodes.Values;
			// Children are pushed in reverse so they pop off the stack in comparer order, which
			// makes the output ordered by key.
			for (int i = node._childNodes.Count - 1; i >= 0; i--)
			{
				stack.Push(nodes[i]);
			}
		}
	}
}

		/// <summary>
		/// Returns all the items in this node and all its children
		/// </summary>
		/// <returns></returns>
		public IEnumerator<KeyValuePair<string, T>> GetItemsEnumerators()
		{
			if (Value != null) 
			{
				yield return new KeyValuePair<string, T>("", Value);
			}
			if (_childNodes != null)
			{
				using (IEnumerator<KeyValuePair<char, Node>> iter1 = _childNodes.GetEnumerator())
				{
					while (iter1.MoveNext())
					{
						var kvp = iter1.Current;
						var child = kvp.Value; 
						if (child != null)
						{
							// The child's key and label together give that child's full edge text,
							// which is prefixed to every key found below it.
							string label = kvp.Key + kvp.Value._label;
							using (var enumerators = child.GetItemsEnumerators())
							{
								while (enumerators.MoveNext())
								{
									var kvp2 = enumerators.Current;
									yield return new KeyValuePair<string, T>(label + kvp2.Key, kvp2.Value);
								}
							}
						}
					}
				}
			}
			yield break;
		}


		public IEnumerable<string> GetKeys()
		{
			if (Value != null)
			{
				yield return "";
			}
			if (_childNodes != null)
			{
				using (IEnumerator<KeyValuePair<char, Node>> iter1 = _childNodes.GetEnumerator())
				{
					while (iter1.MoveNext())
					{
						var kvp = iter1.Current;
						var child = kvp.Value;
						if (child != null)
						{
							string label = kvp.Key + kvp.Value._label;
							using (var enumerators = child.GetKeys().GetEnumerator())
							{
								while (enumerators.MoveNext())
								{
									var key = enumerators.Current;
									yield return label + key;
								}
							}
						}
					}
				}
			}
			yield break;
		}

		public T Value
		{
			get { return _value; }
			set { _value = value; }
		}

		class CaseInsensitiveComparer : IComparer<char>
		{
			public int Compare(char x, char y)
			{
				if (x == y)
				{
					return 0;
				}
				// This gives the case-insensitive order first. The raw difference breaks ties
				// between the two cases of one letter, so the upper case comes before the lower
				// case.
				var diff = char.ToUpper(x) - char.ToUpper(y);
				if (diff == 0)
				{
					return x - y;
				}
				return diff;
			}

			public static readonly CaseInsensitiveComparer Instance = new CaseInsensitiveComparer();
		}
	}

}
}
