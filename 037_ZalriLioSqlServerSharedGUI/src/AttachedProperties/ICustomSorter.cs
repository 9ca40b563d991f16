/*
 * A comparer that also carries the sort direction and the member path to sort by.
 */
using System.Collections;
using System.ComponentModel;

namespace ZalriLio.SqlServer.SharedGUI.AttachedProperties
{
	public interface ICustomSorter : IComparer
	{
		ListSortDirection SortDirection { get; set; }

		string SortMemberPath { get; set; }
	}
}
