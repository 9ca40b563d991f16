/*
 * Pairs the file-path history grid with a cancellable wrapper bound to a path dictionary of
 * history changes.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
	using System.ComponentModel;
	using ZalriLio.SQLSourceControl.Engine.Model.Vcs;

	[DesignerCategory("")]
	internal class CancellableHistoryFilePathGridControl : CancellableControl<PathDictionary<HistoryChange>, HistoryFilePathGridControl>
	{
	}
}
