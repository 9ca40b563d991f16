using System;
using System.Collections.Generic;
using System.Text;

namespace ZalriLio.SQLToolsUI.StringFilter
{
	//Indexed matching of string data against user input.
	public sealed class Filter<T>
	{
		///<summary>
		///The Filter Constructor
		///</summary>
		///<param name="collection">The list of filterable items</param>
		public Filter(IList<T> collection)
		{
			_list = collection;
			_wordIndex = null;
		}

		private readonly IList<T> _list;
		private SortedList<string, List<int>> _wordIndex; //filterable values, sorted lower case -> index to main list
		//constructed on demand

		//Words that contain upper case letters, punctuation or digits are split at those positions,
		//and every suffix beginning at such a position is returned:
		//NameWithUpperCase => WithUpperCase, UpperCase, Case
		//Words with fewer than 2 such positions, or whose inner parts are all shorter than 3 characters, give no results.
		static Dictionary<string, List<string>> _previousDividedWords = new Dictionary<string, List<string>>();
		/// <summary>
		/// Results are cached per word in a static dictionary that is not synchronized, so
		/// concurrent calls from several threads may corrupt it. The cache is reset at both the
		/// start and the end of BuildFilterIndex.
		/// </summary>
		internal static IList<string> GetWordSuffixes(string word)
		{
			if (_previousDividedWords.ContainsKey(word))
			{
				return _previousDividedWords[word];
			}
			List<int> divider = new List<int>(); //all positions where a new word in the list needs to begin
			int largestInnerWordSize = 0;
			int currentWordSize = 0;
			// Index 0 is never a divider, so a leading capital does not count. With
			// "NameWithUpperCase" the dividers are 4, 8 and 13, and the suffixes are
			// "WithUpperCase", "UpperCase" and "Case".
			for (int index = 1; index < word.Length; index++)
			{
				if (char.IsUpper(word[index]) || char.IsPunctuation(word[index]) || char.IsDigit(word[index]))
				{
					//large inner word count:
					if (currentWordSize > largestInnerWordSize)
					{
						largestInnerWordSize = currentWordSize;
					}
					currentWordSize = 0;
					divider.Add(index);
				}
				// The divider character itself counts toward the next inner word. The increment
				// still runs after a reset, so the new inner word starts at size 1.
				currentWordSize++;
			}
			if (currentWordSize > largestInnerWordSize)
			{
				largestInnerWordSize = currentWordSize;
			}
			if (divider.Count < 2)
			{ //only 1 item in list: nothing to divide
				return new string[0];
			}
			// largestInnerWordSize is measured in characters including each leading divider. For
			// "A_B_C", the inner words "_B" and "_C" both have size 2, so nothing is returned.
			if (largestInnerWordSize < 3)
			{ //all words too short: contains unpronaunsable inner junk or no puncations at all: ignore
				return new string[0];
			}
			List<string> returnValue = new List<string>(); //value to return, containing all words in the right order
			for (int currentIndex = 0; currentIndex < divider.Count; currentIndex++)
			{ //go through all upper case letters or punctuations
				int firstIndex = currentIndex; //mark the beginning of a new word
				// Adjacent dividers such as "UPPER" collapse into a single suffix that starts at
				// the first of them. A divider on the last character is also absorbed, so a
				// trailing capital or punctuation mark never becomes a one-character suffix.
				while ((currentIndex + 1 < divider.Count && divider[currentIndex + 1] == divider[currentIndex] + 1) || //jump over more than 1 punctuation or upper case letter
					(currentIndex + 1 == divider.Count && divider[currentIndex] == word.Length - 1)) //Word end reached: no more punctuations, but no upper case letter at the end
				{
					//ignore
					currentIndex++;
				}
				int startOfWord = divider[firstIndex];
				string nextWord = word.Substring(startOfWord, word.Length - startOfWord);
				returnValue.Add(nextWord);
				//find starting punctuation (because of sorting order):
				int first = 0;
				while (first < nextWord.Length && char.IsPunctuation(nextWord[first]))
				{
					first++;
				}
				// A suffix that starts with punctuation sorts before letters in the index, so a
				// copy without the leading punctuation is also added. For "_Name" this adds
				// "Name". A suffix made only of punctuation gets no copy.
				if (first != 0 && first < nextWord.Length) //only some punctuation at the beginning: start at the first safe character
				{
					returnValue.Add(nextWord.Substring(first));
				}
			}
			_previousDividedWords[word] = returnValue; //Store divides word for next time
			return returnValue;
		}

		internal static IList<string> ExtractKeywords(string str)
		{ //divide into words by whitespace:
			// The SortedList is used as a set, so the keys come back sorted and without
			// duplicates. Comparison is case-sensitive, so "Foo" and "foo" are both kept.
			SortedList<string, bool> returnValue = new SortedList<string, bool>();
			foreach (string word in str.Split(' ', '\r', '\n', '\t'))
			{
				if (word.Length <= 2) { continue; } //no single letters, no two letters; not "_" not "gg" not "1-" is relevant when filtering
				// A repeated word skips its underscore and suffix expansion too, because those
				// results were already added the first time.
				if (returnValue.ContainsKey(word)) { continue; } //only one instance of each word (if the same word occurs several times this way)
				if (!returnValue.ContainsKey(word))
				{
					returnValue.Add(string.Intern(word), true);
				}
				//add the versions following each underscore

				for (int currentIndex = 0; currentIndex < word.Length - 1; currentIndex++)
				{
					if (word[currentIndex] == '_')
					{
						// For "tbl_Customer_Orders", this adds "Customer_Orders" and "Orders".
						string shortenedName = word.Substring(currentIndex + 1);
						if (shortenedName.Length != 0 && !returnValue.ContainsKey(shortenedName))
						{
							returnValue.Add(string.Intern(shortenedName), true);
						}
					}
				}
				foreach (string filterWord in GetWordSuffixes(word))
				{
					if (filterWord.Length <= 2) { continue; } //ignore everything shorter or equal two letters
					if (!returnValue.ContainsKey(filterWord))
					{
						returnValue.Add(string.Intern(filterWord), true);
					}
				}
			}
			return returnValue.Keys;
		}

		private void BuildFilterIndex()
		{
			_wordIndex = new SortedList<string, List<int>>();
			_previousDividedWords = new Dictionary<string, List<string>>(); //no need to cache the previous words across projects, libraries or whatever
			for (int index = 0; index < _list.Count; index++)
			{
				T item = _list[index];
				// Items that do not implement IStringFilterable are indexed by the keywords of
				// their ToString() text.
				ICollection<string> filterableContents = item is IStringFilterable ? ((IStringFilterable)item).FilterValues : ExtractKeywords(item.ToString());
				Dictionary<string, bool> addedNormalizedWords = new Dictionary<string, bool>(); //needed to prevent multiple occurences of the same word (only one ocurrence counts)
				foreach (string value in filterableContents)
				{
					string nextFilterableContent = value.ToLower();
					if (!_wordIndex.ContainsKey(nextFilterableContent))
					{
						// Keys are stored in lower case, which the prefix search relies on. Prefix
						// search lowercases the filter the same way.
						_wordIndex.Add(string.Intern(nextFilterableContent), new List<int>());
					}
					// Each item index appears at most once per word. Because items are visited in
					// ascending order, every index list stays sorted.
					if (!addedNormalizedWords.ContainsKey(nextFilterableContent))
					{
						_wordIndex[nextFilterableContent].Add(index);
						addedNormalizedWords[nextFilterableContent] = true;
					} //else (no need to add twice)
				}
			}
			_previousDividedWords = new Dictionary<string, List<string>>(); //No need to cache the previous words anymore
		}

		/// <summary>
		/// The index is built on first access and never rebuilt. Changes to _list made after that
		/// point are not seen.
		/// </summary>
		private SortedList<string, List<int>> WordIndex
		{
			get
			{
				if (_wordIndex == null)
				{
					BuildFilterIndex();
				}
				return _wordIndex;
			}
		}

		private SortedList<int, bool> InternalIndexesForFilterWord(string filter)
		{
			filter = filter.ToLower();
			SortedList<int, bool> results = new SortedList<int, bool>();
			IList<string> keys = WordIndex.Keys;

			//Find items:
			int bottom = 0;
			int top = keys.Count - 1;
			// After the loop ends without a match, bottom is the insert position of filter, which
			// is the first key greater than it. On an exact match it is the index of that key.
			// Either way it is the first key that can start with filter.
			while (top >= bottom)
			{
				int bisect = (bottom + top) >> 1;
				int compare = keys[bisect].CompareTo(filter);
				if (compare < 0)
				{
					bottom = bisect + 1;
				}
				else if (compare > 0)
				{
					top = bisect - 1;
				}
				else
				{
					bottom = bisect;
					break;
				}
			}
			if (bottom >= keys.Count)
			{ //nothing found, no document with or without partial match
				return results;
			}
			// All keys starting with filter are adjacent in sort order, so the scan stops at the
			// first key that does not match.
			for (int currentIndex = bottom; currentIndex < keys.Count; currentIndex++)
			{
				// Both sides are lowercased with the current culture. Keys are compared with the
				// culture-sensitive string.CompareTo, so the search assumes the SortedList order
				// agrees with that comparison.
				if (keys[currentIndex].Length >= filter.Length && keys[currentIndex].Substring(0, filter.Length) == filter)
				{
					foreach (int matchingIndex in WordIndex.Values[currentIndex])
					{
						if (!results.ContainsKey(matchingIndex))
						{
							results.Add(matchingIndex, true);
						}
					}
				}
				else
				{
					break; //sorted list: no more entries
				}
			}

			return results;
		}

		///<summary>
		///Search for items with a filter word that starts with the given text
		///</summary>
		public IList<int> IndexesForFilterWord(string filter)
		{
			return InternalIndexesForFilterWord(filter).Keys;
		}

		///<summary>
		///Search for phrases with several filter words in them. List will only contain items, where all phrases are filter words that occurr somewhere in the items.
		///(search a list of documents to search for a list of documents that match all search words... )
		///</summary>
		public IList<int> IndexesForFilterPhrase(string filter)
		{
			// The phrase is normalized to form C so that composed and decomposed accents split and
			// compare the same way. The word index itself is not normalized here.
			filter = filter.Normalize(NormalizationForm.FormC);
			string[] filterParts = filter.Split(' ', '\t', '\n', '\r');
			// Split always returns at least one element, so this check never fires. Empty input
			// goes through the empty-part skip below instead.
			if (filterParts.Length == 0) { return new int[0]; }
			int currentFilterPartIndex = 0;
			while (currentFilterPartIndex < filterParts.Length && filterParts[currentFilterPartIndex].Length == 0)
			{
				//ignore empty entries anywhere in the array
				currentFilterPartIndex++;
			}
			if (currentFilterPartIndex >= filterParts.Length) { return new int[0]; } //all items were empty -> return no entries
			// The first non-empty term is intersected with itself in the loop below, which leaves
			// the set unchanged.
			SortedList<int, bool> returnValue = InternalIndexesForFilterWord(filterParts[currentFilterPartIndex]);
			for (; currentFilterPartIndex < filterParts.Length; currentFilterPartIndex++)
			{
				if (filterParts[currentFilterPartIndex].Length > 0)
				{
					//List intersection
					SortedList<int, bool> indexes = returnValue;
					SortedList<int, bool> oldIndexes = InternalIndexesForFilterWord(filterParts[currentFilterPartIndex]);
					returnValue = new SortedList<int, bool>();
					int indexesIndex = 0;
					// This is a merge intersection. Both key lists are sorted ascending, so each
					// list is walked once. For {1,4,7} and {4,5,7}, the result is {4,7}.
					for (int returnValueIndex = 0; returnValueIndex < indexes.Count; returnValueIndex++)
					{
						int indexBeingMatched = indexes.Keys[returnValueIndex];
						while (indexesIndex < oldIndexes.Count && oldIndexes.Keys[indexesIndex] < indexBeingMatched)
						{
							indexesIndex++;
						}
						if (indexesIndex >= oldIndexes.Count)
						{
							break; //nothing to match against any more
						}
						if (indexBeingMatched == oldIndexes.Keys[indexesIndex])
						{
							returnValue.Add(indexBeingMatched, true);
							indexesIndex++;
						} //else (no match)
					}
				}
			}
			return returnValue.Keys;
		}

		private void BuildSubstringIndex()
		{
			_substringIndex = new SubstringIndex();
			for (int index = 0; index < _list.Count; index++)
			{
				object item = _list[index];
				ICollection<string> substingItems;
				ICollection<string> exactItems;
				if (item is IStringFilterable)
				{
					IStringFilterable filterableObject = (IStringFilterable)item;
					substingItems = filterableObject.FilterSubstrings;
					exactItems = filterableObject.FilterExact;
				}
				else
				{
					substingItems = new string[] { item.ToString() }; //create some kind of value to filter against
					exactItems = null;
				}
				foreach (string substringStored in substingItems)
				{
					if (substringStored == null) { continue; }
					// Words are split only after normalization and lowercasing. The query side in
					// IndexesForSubstringPhrase is split the same way, so the terms line up.
					string normalized = substringStored.Normalize(NormalizationForm.FormC);
					string[] words = normalized.Split(' ', '\n', '\t', '\r');
					foreach (string currentWord in words)
					{
						string lower = currentWord.ToLower();
						// Every suffix of every word is indexed, so any substring can be found.
						_substringIndex.IndexString(lower, new int[] { index }, true);
					}
				}
				if (exactItems != null)
				{
					foreach (string exactItem in exactItems)
					{
						if (!string.IsNullOrEmpty(exactItem))
						{
							string normalized = exactItem.Normalize(NormalizationForm.FormC);
							// Exact values are indexed only from position 0, so they match by
							// prefix. They are not lowercased here because IndexString lowercases
							// them.
							_substringIndex.IndexString(normalized, new int[] { index }, false);
						}
					}
				}
			}
			_substringIndex.FinishIndexing();
		}

		private SubstringIndex SubstringIndex
		{
			get
			{
				if (_substringIndex == null)
				{
					BuildSubstringIndex();
				}
				return _substringIndex;
			}
		}

		///<summary>
		///SubstringIndex()
		///Normalization of strings: SubstringIndex doesn't work on upper case since it would need to check i for "i" and "I", possibly expanding in "I" -> "ii"
		///Normalization of the substring or single letter index with .ToLower()
		///</summary>
		public IList<int> IndexesForSubstring(string substring)
		{
			// The callback is used only when the tree was cut short and a candidate has to be
			// confirmed against the raw strings.
			return SubstringIndex.IndexesForString(substring.ToLower(), new MatchesSubstring(MatchesItemAtIndex));
		}

		///<summary>
		///Search for phrases with several filter words in them. List will only contain items, where all phrases are filter words that occurr somewhere in the items.
		///(search a list of documents to search for a list of documents that match all search words... )
		///</summary>
		public IList<int> IndexesForSubstringPhrase(string phrase)
		{
			phrase = phrase.Normalize(NormalizationForm.FormC);
			string[] filterParts = phrase.Split(' ', '\t', '\n', '\r');
			if (filterParts.Length == 0) { return new int[0]; }
			//remove all duplicates:
			Array.Sort<string>(filterParts);
			for (int index = 1; index < filterParts.Length; index++)
			{
				if (filterParts[index] == filterParts[index - 1])
				{
					filterParts[index] = string.Empty; //remove later
				}
			}
			int currentFilterPartIndex = 0;
			while (currentFilterPartIndex < filterParts.Length && filterParts[currentFilterPartIndex].Length == 0)
			{ //skip all empty parts
				currentFilterPartIndex++;
			}
			if (currentFilterPartIndex >= filterParts.Length) { return new int[0]; } //nothing relevant found - reurn zero-rows
			IList<int> returnValue = IndexesForSubstring(filterParts[currentFilterPartIndex]);
			SortedList<int, bool> flatInteger = new SortedList<int, bool>();
			foreach (int integer in returnValue)
			{
				flatInteger[integer] = true;
			}
			for (; currentFilterPartIndex < filterParts.Length; currentFilterPartIndex++)
			{
				// Once the intersection is empty, the remaining terms are not searched.
				if (filterParts[currentFilterPartIndex].Length > 0 && flatInteger.Count > 0)
				{
					//List intersection
					SortedList<int, bool> indexes = flatInteger;
					// IndexesForSubstring returns a sorted, de-duplicated list. It is copied into
					// a SortedList so the merge below can use Keys.
					returnValue = IndexesForSubstring(filterParts[currentFilterPartIndex]);
					SortedList<int, bool> oldIndexes = new SortedList<int, bool>();
					foreach (int integer in returnValue)
					{
						oldIndexes[integer] = true;
					}
					flatInteger = new SortedList<int, bool>();
					int indexesIndex = 0;
					for (int returnValueIndex = 0; returnValueIndex < indexes.Count; returnValueIndex++)
					{
						int indexBeingMatched = indexes.Keys[returnValueIndex];
						while (indexesIndex < oldIndexes.Count && oldIndexes.Keys[indexesIndex] < indexBeingMatched)
						{
							indexesIndex++;
						}
						if (indexesIndex >= oldIndexes.Count)
						{
							break; //nothing to match against any more
						}
						if (indexBeingMatched == oldIndexes.Keys[indexesIndex])
						{
							flatInteger.Add(indexBeingMatched, true);
							indexesIndex++;
						} //else (no match)
					}
				}
			}
			return flatInteger.Keys;
		}


		/// <summary>
		/// This is the brute-force check for abbreviated tree nodes. A match is a case-insensitive
		/// substring in FilterSubstrings or a prefix of FilterExact. The item's text is not
		/// normalized here, unlike at indexing time.
		/// </summary>
		private bool MatchesItemAtIndex(int index, string filter)
		{
			object item = _list[index];
			ICollection<string> substings = null;
			if (item is IStringFilterable)
			{
				IStringFilterable itemFilterable = (IStringFilterable)item;
				substings = itemFilterable.FilterSubstrings;
			}
			else
			{
				substings = new string[] { item.ToString() };
			}
			//Search for sub-phrase
			foreach (string substing in substings)
			{
				if (substing == null) { continue; }
				string normalizedSubsting = substing.ToLower();
				if (normalizedSubsting.Contains(filter))
				{
					return true;
				}
			}
			//Search for start of string only
			ICollection<string> exact = null;
			if (item is IStringFilterable)
			{
				IStringFilterable itemFilterable=(IStringFilterable)item;
				exact = itemFilterable.FilterExact;
			}
			if (exact != null)
			{
				foreach (string exactItem in exact)
				{
					if (exactItem == null) { continue; }
					string normalizedSubstring = exactItem.ToLower();
					if (normalizedSubstring.StartsWith(filter))
					{
						return true;
					}
				}
			}
			return false;
		}

		private SubstringIndex _substringIndex;
	}
}
