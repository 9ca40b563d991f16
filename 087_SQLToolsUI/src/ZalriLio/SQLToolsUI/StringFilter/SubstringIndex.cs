using System;
using System.Collections.Generic;

namespace ZalriLio.SQLToolsUI.StringFilter
{
	/// <summary>
	/// SubstringIndex,AdvancedFilterSuffixTree
	/// </summary>
	public sealed class SubstringIndex
	{
		/// <summary>
		///  Indexfilter(limit depth for suffix indexing to prevent indexer from
		///  waisting time indexing long unpronouncable words, standard = 4 letters deep.
		/// </summary>
		public SubstringIndex() : this(4) { }
		/// <summary>
		/// SubstringIndexfilter(limit depth for suffix indexing to prevent indexer from exceeding due to memory constraints,
		/// or waisting time indexing long unpronouncable identifier words)
		/// </summary>
		/// <param name="maxDepth">Depth to index substrings of a string</param>
		public SubstringIndex(int maxDepth)
		{
			MaxDepth = maxDepth;
		}

		/// <summary>
		/// Item indexes are sorted first because AddIndexes keeps each node's list sorted. When
		/// substrings is false, only the full string is indexed, which gives prefix-only matching.
		/// </summary>
		public void IndexString(string str, ICollection<int> indexes, bool substrings)
		{
			if (string.IsNullOrEmpty(str)) { return; }
			if (indexes == null || indexes.Count == 0) { return; }
			str = str.ToLower();
			if (indexes.Count > 1)
			{
				int[] copyIndexes = new int[indexes.Count];
				indexes.CopyTo(copyIndexes, 0);
				Array.Sort(copyIndexes);
				indexes = copyIndexes;
			}
			char[] charStr = str.ToCharArray();
			IndexSuffix(charStr, 0, indexes);
			if(substrings)
			{
				for (int startPoint = 1; startPoint < str.Length; startPoint++)
				{
					IndexSuffix(charStr, startPoint, indexes);
				}
			}
		}

		static bool StringHasSubstringAtIndex(char[] str, int atIndex, string substring)
		{
			if (str.Length - atIndex < substring.Length) { return false; }
			for (int index = 0; index < substring.Length; index++)
			{
				if (str[index + atIndex] != substring[index])
				{
					return false;
				}
			}
			return true;
		}

		private void IndexSuffix(char[] str, int from, ICollection<int> indexes)
		{
			int currentMaxDepth = MaxDepth;
			// Suffixes at or near a '.' are indexed up to 2 levels deeper, so that a short
			// extension stays together.
			if (from > 0 && str[from] == '.') { currentMaxDepth += 2; }
			//keep extension as a whole
			else if (from > 0 && from + 1 < str.Length && str[from + 1] == '.') { currentMaxDepth++; }
			else if (from > 0 && from + 2 < str.Length && str[from + 2] == '.') { currentMaxDepth++; }
			// Suffixes starting at these stems get 2 more levels. Otherwise a suffix starting at
			// position p < 4 gets 4 - p more. With the default depth of 4, position 0 is indexed 8
			// levels deep and position 3 is indexed 5 levels deep.
			if (StringHasSubstringAtIndex(str, from, "proc") || StringHasSubstringAtIndex(str, from, "roce") || StringHasSubstringAtIndex(str, from, "stor") || StringHasSubstringAtIndex(str, from, "tore"))
			{ currentMaxDepth += 2; }
			else if (from < 4) { currentMaxDepth += 4 - from; } //index deeper near the beginning of the string
			_suffixTree.IndexSuffix(str, from, currentMaxDepth, indexes);
		}

		public void FinishIndexing()
		{
			_suffixTree.Finish();
		}

		public IList<int> IndexesForString(string str, MatchesSubstring keyRetriever)
		{
			SubstringIndexNode node = _suffixTree.FindNodeForPrefix(str);
			if (node == null)
			{
				return new int[0];
			}
			else
			{
				// A node collects indexes from many suffixes in its subtree, so the list contains
				// duplicates and is sorted before they are removed.
				List<int> returnValue = node.GetAllIndexes();
				if (returnValue == null || returnValue.Count == 0)
				{
					return returnValue;
				}
				else
				{
					returnValue.Sort();
					//remove duplicates (by shifting back)
					List<int> newReturnValue = new List<int>(returnValue.Count);
					newReturnValue.Add(returnValue[0]);
					for (int i = 1; i < returnValue.Count; i++)
					{
						if (newReturnValue[newReturnValue.Count - 1] != returnValue[i])
						{
							newReturnValue.Add(returnValue[i]);
						}//else (skip the same key - we know all retreived keys(if any) are in order)
					}
					returnValue = newReturnValue;
					// Under an abbreviated node, the tree proves only a shared prefix and not the
					// whole query, so each candidate is checked with keyRetriever.
					if (node.NeedsBruteForce)
					{
						newReturnValue = new List<int>(returnValue.Count);
						for (int i = 0; i < returnValue.Count; i++)
						{
							if (keyRetriever(returnValue[i], str))
							{
								newReturnValue.Add(returnValue[i]);
							}
						}
						returnValue = newReturnValue;
					}
					return returnValue;
				}
			}
		}

		private readonly SubstringIndexNode _suffixTree = new SubstringIndexNode();
		/// <summary>
		/// Limit Search Depth to
		/// </summary>
		private readonly int MaxDepth;
	}


    //Node of the suffix tree; child nodes are kept sorted for binary search
    public sealed class SubstringIndexNode : IComparable<string>, IComparable<char[]>
    {
        internal SubstringIndexNode()
        {
            Prefix = null;
        }

        public SubstringIndexNode(string prefix)
        {
            Prefix = string.Intern(prefix);
        }

        private SubstringIndexNode(char[] prefix): this(new string(prefix)) { }

        //the characters this node adds to the prefix of its parent:
        private readonly string Prefix;

        //a list of document indexes:
        private List<int> _indexes;

        //a list of child nodes, sorted by prefix
        //null list: no entry
        private List<SubstringIndexNode> _childNodes;

        //set when indexing was cut off at this node: results must be verified
        private bool WasAbbreviatedCompletely;

        /// <summary>
        /// keep children sorted, make use of binary search
        /// Return Value: >=0: index of the matching child node;
        /// otherwise the -1 based complement of the insert position
        /// </summary>
        public int IndexOfChildNodeForPrefix(char[] prefix, int from)
        {
            if (from >= prefix.Length)
            {
                return -1;
            }
            if (_childNodes == null)
            {
                return -1;
            }
            if (_childNodes.Count == 0)
            {
                return -1;
            }
            int first = 0; //array lower bounds
            int last = (_childNodes.Count) - 1; //array upper bounds
            while (last >= first)
            {
                int bisect = (first + last) >> 1;
                SubstringIndexNode node = _childNodes[bisect];
                int compare = node.CompareTo(prefix, from);
                if (compare == 0)
                {
                    return bisect;
                }
                else if (compare < 0)
                {
                    first = bisect + 1;
                }
                else if (compare > 0)
                {
                    last = bisect - 1;
                }
            }
            // The result uses the same encoding as List.BinarySearch. Insert position p is
            // returned as -(p+1), so p = 0 gives -1, and -1 also means "no children".
            return -(first + 1); //different result format: index an insert, -1 based complement
        }

        //Returns the node whose subtree holds the indexes for the prefix
        //may return null if no information was found
        private SubstringIndexNode InternalFindNodeForPrefix(char[] prefix, int from)
        {
            // The whole query has been consumed inside this node's prefix, so everything beneath
            // this node matches.
            if (from == prefix.Length)
            {
                //no more letters to look for
                return this;
            }
            if (_childNodes == null && WasAbbreviatedCompletely)
            {
                //cut-off resulted in an incomplete index
                return this;
            }
            else if (_childNodes == null)
            {
                return null;
            }
            int index = IndexOfChildNodeForPrefix(prefix, from);
            if (index < 0)
            {
                // With no exact child match, the query can still end partway through the child at
                // the insert position. For example, the query "ab" lands on child "abc".
                index = -index - 1; //convert insert index
                //pattern that is one */{1,x} character longer than desired:
                if (index < _childNodes.Count)
                {
                    SubstringIndexNode childNode = _childNodes[index];
                    if (childNode.Prefix.Length >= prefix.Length - from)
                    {
                        for (int i = from; i < prefix.Length; i++)
                        {
                            if (childNode.Prefix[i - from] != prefix[i])
                            {
                                if (WasAbbreviatedCompletely)
                                {
                                    return this;
                                }
                                else
                                {
                                    return null;
                                }
                            }
                        }
                        return childNode;
                    }
                }
                if (WasAbbreviatedCompletely)
                {
                    return this;
                }
                return null;
            }
            SubstringIndexNode result = _childNodes[index];
            //continue search inside child node:
            return result.InternalFindNodeForPrefix(prefix, from + result.Prefix.Length);
        }

        /// <summary>
        /// Return node with tree index needed for retrieval of more distinct indexes.
        /// </summary>
        public SubstringIndexNode FindNodeForPrefix(string prefix)
        {
            return InternalFindNodeForPrefix(prefix.ToCharArray(), 0);
        }

        /// <summary>
        /// Recursively retrieve indexes for this node with all child nodes
        /// </summary>
        public List<int> GetAllIndexes()
        {
            List<int> results = _indexes == null ? new List<int>() : new List<int>(_indexes);
            if (_childNodes != null)
            {
                foreach (SubstringIndexNode node in _childNodes)
                {
                    results.AddRange(node.GetAllIndexes());//most memory-intensive operation
                }
            }
            return results;
        }

        ///<summary>
        ///returns true if search algorithm in this node is nondeterministic
        /// (combine with different matching algorithm, then)
        ///</summary>
        public bool NeedsBruteForce
        {
            get
            {
                return WasAbbreviatedCompletely;
            }
        }

        ///Adds the indexes to the list of indexes of this node, skipping duplicates found
        private void AddIndexes(IEnumerable<int> adderList)
        {
            if (_indexes == null)
            {
                _indexes = new List<int>(adderList);
                return;
            }
            else //_indexes != null
            {
                foreach (int i in adderList)
                {
                    int toAdd = i;
                    // first is the upper bound and last is the lower bound, which is the reverse
                    // of what the names suggest. The loop runs until they cross, so the
                    // element where they meet is compared as well.
                    int first = _indexes.Count - 1; //array upper bounds
                    int last = 0; //array lower bounds
                    bool foundTheSame = false;
                    while (first >= last)
                    {
                        int bisect = (first + last) >> 1;
                        int compare = _indexes[bisect];
                        if (compare > toAdd)
                        {
                            first = bisect - 1;
                        }
                        else if (compare < toAdd)
                        {
                            last = bisect + 1;
                        }
                        else if (compare == toAdd)
                        {
                            foundTheSame = true;
                            break;
                        }
                    }
                    if (!foundTheSame)
                    {
                        _indexes.Insert(last, i);
                    }
                }
            }
        }
        ///Removes an index in a sorted list of indexes
        private void RemoveIndex(int removeIndex)
        {
            if (_indexes == null)
            {
                return;
            }
            int toRemove = removeIndex;
            int first = _indexes.Count - 1; //array upper bounds
            int last = 0; //array lower bounds
            while (first >= last)
            {
                int bisect = (first + last) >> 1;
                int compare = _indexes[bisect];
                if (compare > toRemove) { first = bisect - 1; }
                else if (compare < toRemove) { last = bisect + 1; }
                else if (compare == toRemove)
                {
                    if (_indexes.Count == 1)
                    {
                        _indexes = null;
                        return;
                    }
                    else
                    {
                        _indexes.RemoveAt(bisect);
                        return;
                    }

                }
            }
        }

        private void RemoveIndexes(IEnumerable<int> removeValues)
        {
            foreach (int i in removeValues)
            {
                RemoveIndex(i);
            }
        }

        //If the depth limit is reached, the indexes are stored at this node and it is marked as abbreviated:
        //results retrieved from such a node must be verified by brute force.
        //This function only adds a substring to the index. It does not check any matches.
        public void IndexSuffix(char[] str, int from, int maxDepth, ICollection<int> indexes)
        {
            // At depth zero on a leaf, or once a node is abbreviated, the indexes are stored here
            // and the rest of the suffix is dropped. Lookups must then fall back to brute force.
            if ((from < str.Length) && ((maxDepth == 0 && _childNodes == null) || WasAbbreviatedCompletely))
            {
                AddIndexes(indexes);
                WasAbbreviatedCompletely = true;
            }
            else //otherwise, use suffix-tree + uncomplete-flag if suffix-tree must be cut-off
            {
                if (from >= str.Length)
                {
                    AddIndexes(indexes);
                    //break recursion
                    return;
                }
                else
                {
                    // An index that continues deeper is removed from this node so it is not stored
                    // twice along the same path.
                    RemoveIndexes(indexes); //the indexes will be stored further down the tree
                }
                int divergencyIndex = IndexOfChildNodeForPrefix(str, from);
                SubstringIndexNode childNode;
                int newFrom;
                if (divergencyIndex < 0)
                {
                    //convert insert index:
                    divergencyIndex = (-divergencyIndex - 1);
                    //look for a child node starting with the same character
					SubstringIndexNode partialMatchNode = null;
					childNode = null;
                    if (_childNodes != null)
                    {
                        if (divergencyIndex < _childNodes.Count)
                        {
                            if (_childNodes[divergencyIndex].Prefix[0] == str[from])
                            {
                                childNode = _childNodes[divergencyIndex];
                            }
                        }
                        // The insert position can fall after a child that shares the first
                        // character, for example when that child is longer than the query, so the
                        // preceding child is tested too.
                        if (childNode == null && divergencyIndex > 0) //test using the preceeding index match
                        {
                            if (_childNodes[divergencyIndex - 1].Prefix[0] == str[from])
                            {
                                divergencyIndex--;
                                childNode = _childNodes[divergencyIndex];
                            }
                        }
                    }
                    if (childNode == null) //insert new suffix
                    {
                        if (_childNodes == null) { _childNodes = new List<SubstringIndexNode>(); }
                        char[] newNodePrefix = new char[str.Length - from];
                        Array.Copy(str, from, newNodePrefix, 0, newNodePrefix.Length);
                        childNode = new SubstringIndexNode(newNodePrefix);
                        childNode.AddIndexes(indexes);
                        _childNodes.Insert(divergencyIndex, childNode);
                        return; //added the suffix, done
                    }
                    else //test for prefix mismatch, child node exists:
                    {
                        //find at least one matching suffix index
                        int partialMatchIndex = 1;
                        while (partialMatchIndex < childNode.Prefix.Length && from + partialMatchIndex < str.Length &&
                            childNode.Prefix[partialMatchIndex] == str[from + partialMatchIndex])
                        {
                            partialMatchIndex++;
                        }
                        // The whole child prefix matches, so the child is replaced by a node for
                        // the longer suffix. Because the replacement does not copy the child's
                        // _childNodes or abbreviation flag, any subtree under the old child is
                        // dropped.
                        if (partialMatchIndex >= childNode.Prefix.Length)
                        { //prefixes equal: replace the child node with a node for the whole suffix
							char[] newNodePrefix = new char[str.Length - from];
							Array.Copy(str, from, newNodePrefix, 0, newNodePrefix.Length);
							SubstringIndexNode newNode = new SubstringIndexNode(newNodePrefix);
							newNode._indexes = childNode._indexes;
							newNode.AddIndexes(indexes);
							_childNodes[divergencyIndex] = newNode;
							return; //added the suffix, done
						}
						else if (maxDepth <= 1 && childNode._childNodes == null)
						{ //reached indeterminate branch, create a node in between to delimit the indeterminate branch
							partialMatchNode = new SubstringIndexNode(childNode.Prefix.Substring(0, partialMatchIndex));
							partialMatchNode._indexes = childNode._indexes;
							partialMatchNode.AddIndexes(indexes);
							partialMatchNode.WasAbbreviatedCompletely = true;
							_childNodes[divergencyIndex] = partialMatchNode;
							return; //we are at the maximum depth and added the suffix, done
						}
						else
						{ //split the child node at the partial match and continue below the new node
							partialMatchNode = new SubstringIndexNode(childNode.Prefix.Substring(0, partialMatchIndex));
							_childNodes[divergencyIndex] = partialMatchNode;
							// The old child's tail keeps its indexes, children and abbreviation
							// flag under the new split node. That split node is new, so its child
							// list is always null at this point.
							SubstringIndexNode restNodeOfOldSuffix = new SubstringIndexNode(childNode.Prefix.Substring(partialMatchIndex));
							restNodeOfOldSuffix._indexes = childNode._indexes;
							restNodeOfOldSuffix._childNodes = childNode._childNodes;
							restNodeOfOldSuffix.WasAbbreviatedCompletely = childNode.WasAbbreviatedCompletely;
							if (partialMatchNode._childNodes == null)
							{
								partialMatchNode._childNodes = new List<SubstringIndexNode>();
							}
							partialMatchNode._childNodes.Add(restNodeOfOldSuffix);
							childNode = partialMatchNode;
							newFrom = from + partialMatchIndex;
						}
					}
				}
				else
				{
					childNode = _childNodes[divergencyIndex];
					newFrom = from + childNode.Prefix.Length;
				}
				//nodes match: check children nodes:
				childNode.IndexSuffix(str, newFrom, maxDepth - 1, indexes);
			}
		}

		public void Finish()
		{
			if (_childNodes != null)
			{
				foreach (SubstringIndexNode node in _childNodes)
				{
					node.Finish();
				}
			}
			if (_indexes != null)
			{
				_indexes.Capacity = _indexes.Count;
			}
			if (_childNodes != null)
			{
				_childNodes.Capacity = _childNodes.Count;
			}
		}

		/// <summary>
		/// Compares only over the length of Prefix. An array that starts with the whole prefix
		/// counts as equal, so "ab" compares as 0 against "abxyz".
		/// </summary>
		public int CompareTo(string other)
		{
			return CompareTo(other.ToCharArray());
		}

		public int CompareTo(char[] other)
		{
			return CompareTo(other, 0);
		}

		//lexical char-wise ordering of the prefix against the array from the given position
		public int CompareTo(char[] other, int from)
		{
			int leftSideMin = Prefix.Length;
			int rightSideMin = other.Length;
			for (int i = 0; i < leftSideMin; i++)
			{
				if ((i + from) >= rightSideMin) { return 1; }
				if (this.Prefix[i] > other[i + from]) { return 1; }
				if (this.Prefix[i] < other[i + from]) { return -1; }
			}
			return 0;
		}
	}
}
