/*
 * The operations a differences grid exposes. It can be filled with difference rows, searched by
 * phrase and filtered. It also reports selected and included rows, changes the selection, and can
 * include every row or none.
 */
using System.Collections.Generic;

using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Model;

namespace ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid
{
	public interface IDifferencesGridControl
	{
		string FindPhrase { get; }

		int GroupingStyle { get; set; }

		bool IsDifferenceSelected { get; }

		void Populate(IEnumerable<IDifferenceRow> differenceList);

		void ClearFind();

		void Find(string findPhrase);

		int ApplyFilter(IDifferenceFilter differenceFilter);

		void AddSelection(IDifferenceRow diff);

		IEnumerable<IDifferenceRow> GetSelectedDifferences();

		IEnumerable<IDifferenceRow> GetIncludedDifferences();

		void ClearSelection();

		void SelectAllNone(bool include);
	}
}
