/*
 * Specialises the cancellable wrapper for file revisions shown in a text difference pane, and
 * offsets its cover from the top by the pane's header height.
 */
using System.ComponentModel;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
	[DesignerCategory("")]
	class CancellableTextDifferencePaneControl : CancellableControl<FileRevision, TextDifferencePaneControl>
	{
		const int Spacing = 3; //negotiated with UX. divides differences tab-header, and text-diff header
		/// <summary>
		/// Example: a 30-pixel viewer header gives a cover offset of 27.
		/// </summary>
		internal CancellableTextDifferencePaneControl() => CoverOffsetTop = BindableControl.HeaderHeight - Spacing;
    }
}
