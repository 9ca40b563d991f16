/*
 * Wraps a DifferencesGridControl in the cancellable container for change sets. Its setters and
 * FormatObjectNameColumn pass values and calls straight through to the inner grid. These cover
 * header texts, the change type prefix and the image lookup per object type. The constructor
 * installs a revert context menu state getter on the inner grid.
 */
using ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid;
using ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid.RightClickContextMenu;
using ZalriLio.SQLSourceControl.Engine.Diff;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;
using PresentableObjectType = ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object.PresentableObjectType;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
	[DesignerCategory("")]
	internal class CancellableDifferencesGridControl : CancellableControl<IChangeSet, DifferencesGridControl>
	{
		public CancellableDifferencesGridControl()
		{
			BindableControl.ContextMenuItemStateGetter = new ToRevertContextMenu();
		}

		/// <summary>
		/// These properties are write-only, because nothing is stored here and each value goes
		/// directly to the inner grid.
		/// </summary>
		internal string DifferencesListObjectNameColumnHeader { set { BindableControl.DifferencesListObjectNameColumnHeader = value; } }
		internal string DifferenceTypePrefix { set { BindableControl.ChangeTypePrefix = value; } }
		internal string DifferenceTypeColumnHeader { set { BindableControl.ChangeTypeColumnHeader = value; } }
		internal void FormatObjectNameColumn() { BindableControl.FormatObjectNameColumn(); }
		internal Func<PresentableObjectType, Image> GetBlobImageForObjectType { set { BindableControl.GetBlobImageForObjectType = value; } }

		/// <summary>
		/// Left empty, so an enable or disable request from the base class leaves the inner grid's
		/// enabled state as it is.
		/// </summary>
		protected override void SetBindableControlEnabledStatus(bool enabled)
		{
		}
	}
}
