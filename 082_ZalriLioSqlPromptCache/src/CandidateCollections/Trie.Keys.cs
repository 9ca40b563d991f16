using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Cache.CandidateCollections
{
	/// <summary>
	/// The dictionary's key and value collections, copied from the nodes' depth-first walks.
	/// </summary>
	public partial class Trie<T>
	{
		public ICollection<string> Keys
		{
			get { return new List<string>(root.Keys); }
		}

		public ICollection<T> Values
		{
			get { return new List<T>(root.Values); }
		}
	}
}
