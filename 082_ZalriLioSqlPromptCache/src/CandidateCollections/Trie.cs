/*
 * Stores class values under string keys in a character trie and exposes them through
 * IDictionary<string, T>. Each public operation lowercases the key when ignoreCase is set, then
 * hands it to the root Node: FindNode follows one child per character, Add creates missing nodes,
 * and RemoveKeyValue prunes branches. A key is stored only where a node's Value is non-null, so
 * callers check Value as well as finding the node. The outer class keeps count itself and changes
 * it only after the Node call has succeeded.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

#endregion

namespace ZalriLio.SqlPrompt.Cache.CandidateCollections
{
	public partial class Trie<T> :
		IDictionary<string, T> where T : class
	{
		/// <summary>
		/// When true, each key is lowercased before lookup, insert or removal, so "Abc" and "abc"
		/// reach the same node.
		/// </summary>
		private bool ignoreCase;
		private Node root;
		private int count;

		/// <summary>
		/// Shared by every Trie with the same T; Node.Add raises it for each node it creates, and
		/// neither Clear nor Remove lowers it.
		/// </summary>
		public static int numberOfNodes;

		public Trie()
		{
			ignoreCase = true;
			root = new Node();
		}

		public Trie(bool ignoreCase)
		{
			this.ignoreCase = true;
			this.ignoreCase = ignoreCase;
			root = new Node();
		}

		public bool ContainsKey(string key)
		{
			if (ignoreCase)
				key = key.ToLower();
			var n = root.FindNode(key);
			if (n == null)
				return false;
			// FindNode also returns path nodes such as "ab" when only "abc" is stored; a null
			// Value there means no key ends at that node.
			return n.Value != null;
		}

		public void Add(string key, T value)
		{
			if (ignoreCase)
				key = key.ToLower();
			root.Add(key, value);
			// Node.Add throws on a duplicate key before this line runs, so count grows only on
			// real inserts.
			count++;
		}

		public bool Remove(string key)
		{
			if (ignoreCase)
				key = key.ToLower();
			// A null value tells RemoveKeyValue to remove the key whatever value it holds.
			if (root.RemoveKeyValue(key, null))
			{
				count--;
				return true;
			}

			return false;
		}

		public bool TryGetValue(string key, out T value)
		{
			if (ignoreCase)
				key = key.ToLower();
			var n = root.FindNode(key);
			if (n == null || n.Value == null)
			{
				value = default(T);
				return false;
			}

			value = n.Value;
			return true;
		}

		public T this[string key]
		{
			get
			{
				if (ignoreCase)
					key = key.ToLower();
				var n = root.FindNode(key);
				// A missing key yields null instead of throwing.
				return n == null ? default(T) : n.Value;
			}
			set
			{
				if (ignoreCase)
					key = key.ToLower();
				var n = root.FindNode(key);
				// An existing key is overwritten in place with count unchanged; otherwise Add
				// builds the path and the key counts as new.
				if (n != null && n.Value != null)
				{
					n.Value = value;
				}
				else
				{
					root.Add(key, value);
					count++;
				}
			}
		}

		public T Find(string key)
		{
			if (ignoreCase)
				key = key.ToLower();
			var n = root.FindNode(key);
			return n == null ? default(T) : n.Value;
		}

		public IEnumerable<T> PrefixFind(string keyPrefix)
		{
			Node n;

			if (ignoreCase)
				keyPrefix = keyPrefix.ToLower();

			// An empty prefix resolves to the root, so every stored value is returned, in
			// stack-walk order rather than key order.
			n = root.FindNode(keyPrefix);
			if (n != null)
			{
				foreach (var v in n.Values)
				{
					yield return v;
				}
			}
		}

		IEnumerator<KeyValuePair<string, T>> IEnumerable<KeyValuePair<string, T>>.GetEnumerator()
		{
			// Keys come back in stored form, lowercased if ignoreCase was set when they were
			// added.
			using (var e = root.GetKeyValuePairEnumerator())
			{
				while (e.MoveNext())
				{
					yield return e.Current;
				}
			}
		}

		public IEnumerator GetEnumerator()
		{
			return root.GetKeyValuePairEnumerator();
		}

		public void Add(KeyValuePair<string, T> item)
		{
			var key = item.Key;
			if (ignoreCase)
				key = key.ToLower();
			root.Add(key, item.Value);
			count++;
		}

		public void Clear()
		{
			root = new Node();
			count = 0;
		}

		public bool Contains(KeyValuePair<string, T> item)
		{
			var key = item.Key;
			if (ignoreCase)
				key = key.ToLower();
			Node n = null;
			if ((n = root.FindNode(key)) == null)
				return false;
			// T is constrained only to class, so == compares references, not Equals.
			if (n.Value == item.Value)
				return true;
			return false;
		}

		public void CopyTo(KeyValuePair<string, T>[] array, int arrayIndex)
		{
			// The whole trie must fit from arrayIndex onward; with Count 3, array length 5 and
			// arrayIndex 3, only 2 slots remain and this throws.
			if (Count > (array.Length - arrayIndex))
				throw new ArgumentOutOfRangeException("Size of the trie is " + Count);
			KeyValuePair<string, T> pair;

			using (var e = root.GetKeyValuePairEnumerator())
			{
				while (e.MoveNext())
				{
					pair = e.Current;
					array[arrayIndex++] = pair;
				}
			}
		}

		public bool Remove(KeyValuePair<string, T> item)
		{
			var key = item.Key;
			if (ignoreCase)
				key = key.ToLower();
			if (root.RemoveKeyValue(key, item.Value))
			{
				count--;
				return true;
			}

			return false;
		}

		public int Count
		{
			get { return count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public bool IgnoreCase
		{
			get { return ignoreCase; }
			// Changing this does not recase stored keys; it only affects how later keys are
			// lowercased.
			set { ignoreCase = value; }
		}

		public override string ToString()
		{
			return root.ToString();
		}

		#region nested classes

		private class Node
		{
			private T value;
			private IDictionary<char, Node> children;

			public Node()
			{
				value = default(T);
				children = new Dictionary<char, Node>();
			}

			string ToString(int depth)
			{
				var sb = new StringBuilder();
				sb.AppendLine("Node value=" + value);
				foreach (var kvp in children)
				{
					// Each child is indented by its depth, followed by its character, "->" and the
					// child's own text.
					sb.Append(' ', depth);
					sb.Append(kvp.Key);
					sb.Append(" ->");
					sb.Append(kvp.Value.ToString(depth + 1));
				}

				return sb.ToString();
			}

			public override string ToString()
			{
				return ToString(0);
			}

			public void Add(String key, T value)
			{
				var current = this;
				Node child = null;
				char keyPart;

				for (int i = 0; i < key.Length; ++i)
				{
					keyPart = key[i];
					if (current.children.TryGetValue(keyPart, out child))
					{
						current = child;
					}
					else
					{
						child = new Node();
						numberOfNodes++;
						current.children.Add(keyPart, child);
						current = child;
					}
				}

				if (current.Value == null)
					current.Value = value;
				else
					throw new ArgumentException("The key is already added");
			}

			/// <summary>
			/// Walks the key while remembering the deepest node that has a value or more than one
			/// child. With "ab" and "abcd" stored, removing "abcd" leaves prefix at "ab" with
			/// removeChar 'c', so dropping that one edge discards both "abc" and "abcd".
			/// </summary>
			public bool RemoveKeyValue(String key, T value)
			{
				var prefix = this;
				var removeChar = key.Length > 0 ? key[0] : '\0';
				var removedNode = this;
				Node child = null;

				for (int i = 0; i < key.Length; ++i)
				{
					var keyPart = key[i];
					if (!removedNode.children.TryGetValue(keyPart, out child))
						return false;

					// Such a node must survive the removal, so any cut has to happen below it.
					if (removedNode.Value != null || removedNode.children.Count > 1)
					{
						prefix = removedNode;
						removeChar = keyPart;
					}

					removedNode = child;
				}

				// The end node is a leaf, so the whole branch from prefix can go, provided the
				// value matches or none was given.
				if (removedNode.children.Count == 0 && key.Length > 0)
				{
					if (value == null)
					{
						return prefix.children.Remove(removeChar);
					}

					return ((removedNode.value == value) && (prefix.children.Remove(removeChar)));
				}

				// The end node still has children, so only its value is cleared and the nodes
				// stay.
				if (removedNode.value == null)
					return false;

				if (value == null)
				{
					removedNode.value = null;
					return true;
				}

				if (removedNode.value == value)
				{
					removedNode.value = null;
					return true;
				}

				return false;
			}

			//  Find the end node, ie. the one that corresponds to the end of the key
			public Node FindNode(string key)
			{
				// An empty key maps to this node itself, which is how PrefixFind("") covers the
				// whole trie.
				if (key.Length == 0)
					return this;

				var current = this;
				Node child = null;

				for (int i = 0; i < key.Length; ++i)
				{
					var keyPart = key[i];
					if (!current.children.TryGetValue(keyPart, out child))
						return null;
					current = child;
				}

				return current;
			}

			public IEnumerable<T> Values
			{
				get
				{
					// An explicit stack avoids recursion; children are pushed and popped lazily as
					// the caller iterates.
					var stack = new Stack<Node>();
					stack.Push(this);

					while (stack.Count > 0)
					{
						var node = stack.Pop();
						if (node.Value != null)
						{
							yield return node.Value;
						}

						foreach (var child in node.children.Values)
						{
							stack.Push(child);
						}
					}
				}
			}

			public IEnumerator<KeyValuePair<string, T>> GetKeyValuePairEnumerator()
			{
				// This node's own value has an empty key relative to it; parents prepend their
				// edge characters.
				if (value != null)
				{
					yield return new KeyValuePair<string, T>("", value);
				}

				foreach (var child in children)
				{
					if (child.Value != null)
					{
						var childChar = child.Key;
						using (var kvps = child.Value.GetKeyValuePairEnumerator())
						{
							while (kvps.MoveNext())
							{
								var kvp = kvps.Current;
								// Each level adds its character in front, so a value three edges
								// down comes back with a three-character key.
								yield return new KeyValuePair<string, T>(childChar + kvp.Key, kvp.Value);
							}
						}
					}
				}
			}

			public IEnumerable<string> Keys
			{
				get
				{
					// Builds keys the same way as GetKeyValuePairEnumerator, without the values.
					if (value != null)
						yield return "";

					foreach (var child in children)
					{
						if (child.Value != null)
						{
							var childChar = child.Key;
							using (var childKeys = child.Value.Keys.GetEnumerator())
							{
								while (childKeys.MoveNext())
								{
									var childKey = childKeys.Current;
									yield return childChar + childKey;
								}
							}
						}
					}
				}
			}

			public T Value
			{
				get { return value; }
				set { this.value = value; }
			}
		}

		#endregion nested classes
	}
}
