/*
 * One object-type row in a filter panel, with its filter type, custom filter text, width and
 * active state. Check changes, edit and delete clicks, mouse entry and focus are raised as events
 * that carry the object type. OnSpace, OnEnter and OnDelete let callers run the row's key actions.
 */
using System;

using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlServer.SharedGUI.Controls.Filtering
{
	internal interface IObjectTypeFilterControl
	{
		bool HasFocus { get; }

		bool CustomFiltersEnabled { get; set; }

		IObjectTypeDescription ObjectTypeDescription { get; }

		ObjectFilterType ObjectFilterType { get; set; }

		ObjectType ObjectTypeOrNone { get; }

		event EventHandler<FilteringEventArgs.ObjectTypeFilterEventArgs> CheckStateChanged;

		event EventHandler<FilteringEventArgs.ObjectTypeEventArgs> EditClicked;

		event EventHandler<FilteringEventArgs.ObjectTypeEventArgs> DeleteClicked;

		event EventHandler<FilteringEventArgs.ObjectTypeEventArgs> MouseEntered;

		event EventHandler<FilteringEventArgs.ObjectTypeEventArgs> ReceivedFocus;

		void SetFilterText(string filterText);

		void SetWidth(int width);

		void SetActive(bool active);

		void OnSpace();

		void OnEnter();

		void OnDelete();
	}
}
