/*
 * Carries the tab to show and the database objects to select in it, with an empty selection when
 * only a tab is given.
 */
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;

namespace ZalriLio.SQLSourceControl.CommonUI.Events;
internal sealed class ShowChangeSetEvent
{
	public Tab TabType { get; }

	public IDatabaseObjectCollection ObjectsToSelect { get; }

	/// <summary>
	/// Chains with a new empty collection, so this overload never leaves ObjectsToSelect null.
	/// </summary>
	public ShowChangeSetEvent(Tab tabType)
		: this(tabType, new EmptyDatabaseObjectCollection())
	{
	}

	public ShowChangeSetEvent(Tab tabType, IDatabaseObjectCollection objectsToSelect)
	{
		TabType = tabType;
		ObjectsToSelect = objectsToSelect;
	}
}
