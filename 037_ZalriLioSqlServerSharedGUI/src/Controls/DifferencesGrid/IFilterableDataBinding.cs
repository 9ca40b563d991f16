/*
 * A row source that holds a find phrase and gives filtered and unfiltered counts.
 * GetFilterDifferenceCounts returns three counts through out parameters.
 */
using ZalriLio.SqlServer.SharedGUI.Model;

namespace ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid
{
	public interface IFilterableDataBinding
	{
		string FindPhrase { get; set; }

		int Count { get; }

		int UnfilteredCount { get; }

		void FlushObjectCountCaches();

		void GetFilterDifferenceCounts(bool matches, out int total, out int totalIncludingEquals, out int selected);

		void ApplyFilter(IDifferenceFilter differenceFilter);
	}
}
