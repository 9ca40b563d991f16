/*
 * Provides helpers for the collation registry: a culture lookup by numeric ID with a fallback,
 * registration keyed by collation name, and a string comparer bound to one culture and set of
 * options.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Microsoft.SqlServer.Management.SqlParser.Metadata
{
	internal sealed partial class CollationInfo
	{
		internal static CultureInfo GetCulture(int id)
		{
			try
			{
				// An ID the runtime does not know throws CultureNotFoundException, and the
				// invariant culture is returned instead.
				return CultureInfo.GetCultureInfo(id);
			}
			catch (CultureNotFoundException)
			{
				return CultureInfo.InvariantCulture;
			}
		}

		internal static void Register(CollationInfo collationInfo)
		{
			s_Collations.Add(collationInfo.Name, collationInfo);
		}

		/// <summary>
		/// Lets sorted collections and Sort apply culture-aware comparison through
		/// IComparer&lt;string&gt;.
		/// </summary>
		private class CompareHelper : IComparer<string>
		{
			private readonly CompareInfo m_CompareInfo;

			private readonly CompareOptions m_CompareOptions;

			public CompareHelper(CompareInfo compareInfo, CompareOptions compareOptions)
			{
				m_CompareInfo = compareInfo;
				m_CompareOptions = compareOptions;
			}

			public int Compare(string x, string y)
			{
				return m_CompareInfo.Compare(x, y, m_CompareOptions);
			}
		}
	}
}
