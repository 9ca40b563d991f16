using System.Text.RegularExpressions;

namespace App.Controls
{
	/// <summary>
	/// Matches object names against the search box's text, ignoring case: '*' stands for any run of
	/// characters and '?' for one, and a text without either matches names that contain it. An empty
	/// text matches everything (MatchAll).
	/// </summary>
	internal class WildcardMatcher
	{
		private string searchString;

		private Regex regex;

		public WildcardMatcher(string searchString)
		{
			SearchString = searchString;
		}

		public string SearchString
		{
			get
			{
				return searchString;
			}
			set
			{
				searchString = value ?? string.Empty;
				string pattern = Regex.Escape(searchString).Replace(@"\*", ".*").Replace(@"\?", ".");
				if (searchString.IndexOfAny(new[] { '*', '?' }) >= 0)
				{
					pattern = "^" + pattern + "$";
				}
				regex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
			}
		}

		public bool MatchAll
		{
			get
			{
				return searchString.Length == 0;
			}
		}

		public bool IsMatch(string name)
		{
			return MatchAll || (name != null && regex.IsMatch(name));
		}
	}
}
