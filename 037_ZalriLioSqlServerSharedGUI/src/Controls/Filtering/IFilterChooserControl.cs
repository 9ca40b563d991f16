/*
 * A filter chooser panel that shows a list of filters and carries its own fonts. It does not act
 * on user choices itself; it raises events to open, save, delete or hide filters, select all or
 * none, change or delete an object type's filter, show custom rule dialogs and request help.
 * LoadFilters fills the list, and SetFilterCount sets the count it shows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using ZalriLio.Compare.CommonUI.Shared.Services;

namespace ZalriLio.SqlServer.SharedGUI.Controls.Filtering
{
	public interface IFilterChooserControl
	{
		bool Visible { get; set; }

		bool CustomFiltersEnabled { get; set; }

		Font Font { get; set; }

		Font BoldFont { get; set; }

		Font TitleFont { get; set; }

		event HelpEventHandler HelpRequested;

		event EventHandler<FilteringEventArgs.ObjectTypeEventArgs> DisplayCustomFilterRulesDialogue;

		event EventHandler OpenFilter;

		event EventHandler SaveFilter;

		event EventHandler<FilteringEventArgs.FilterEventArgs> DeleteFilter;

		event EventHandler HideFilterChooser;

		event EventHandler<FilteringEventArgs.ObjectTypeFilterEventArgs> ObjectTypeModified;

		event EventHandler<FilteringEventArgs.ObjectTypeEventArgs> DeleteObjectTypeFilter;

		event EventHandler SelectAll;

		event EventHandler SelectNone;

		void LoadFilters(IEnumerable<IFilter> filters);

		void SetFilterCount(int filterCount);
	}
}
