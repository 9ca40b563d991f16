using ZalriLio.SQLPrompt.Utilities.FrameworkExtensions;

namespace ZalriLio.SqlPrompt.Cache.Filtering
{
	/// <summary>
	/// Matches a server or database name against a filter entry from the options, where * stands for
	/// any run of characters and ? for one character ("You can use wildcards (* and ?)"), ignoring
	/// case. An empty entry matches every name.
	/// </summary>
	sealed class FilterPatternMatching : IFilterPatternMatching
	{
		public bool IsMatch(string value, string pattern)
		{
			return string.IsNullOrEmpty(pattern) || (value ?? string.Empty).CaseInsensitiveWildcardMatch(pattern);
		}
	}
}
