/*
 * Hosts a DifferencesViewerControl inside the cancellable loading shell of CancellableControl,
 * bound to an IChangeSetWithWorkspace produced by a background operation. Its setter-only
 * properties forward configuration straight to the inner changes list or difference pane. None of
 * them can be read back, and each assumes BindableControl already exists, which the base
 * constructor guarantees. The cover overlay is shifted further down and left than the base
 * defaults so that it lines up with this viewer's layout.
 */
using JetBrains.Annotations;
using ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid.RightClickContextMenu;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;
using ZalriLio.SQLSourceControl.ObjectDifferencePane;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    [DesignerCategory("")]
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    internal class CancellableChangeSetViewerControl : CancellableControl<IChangeSetWithWorkspace, DifferencesViewerControl>
    {
        private const int SpacerLeft = -3;
        private const int SpacerTop = 25;
        /// <summary>
        /// Replaces the base offsets of -2 and 19; each assignment runs
        /// RepositionCancellableControl, so the cover is already placed with these values before
        /// the control is first laid out.
        /// </summary>
        internal CancellableChangeSetViewerControl()
        {
            CoverOffsetLeft = SpacerLeft;
            CoverOffsetTop = SpacerTop;
        }

        /// <summary>
        /// Write-only pass-through: the value lives only in the inner changes list, so a value set
        /// here before that list reads it is what the list uses.
        /// </summary>
        internal string DifferencesListObjectNameColumnHeader
        {
            [UsedImplicitly(ImplicitUseKindFlags.Assign)]
            set { BindableControl.ChangesListControl.DifferencesListObjectNameColumnHeader = value; }
        }

        internal Func<PresentableObjectType, Image> GetBlobImageForObjectType
        {
            [UsedImplicitly(ImplicitUseKindFlags.Assign)]
            set { BindableControl.ChangesListControl.GetBlobImageForObjectType = value; }
        }

        internal DisplayType DisplayType
        {
            [UsedImplicitly(ImplicitUseKindFlags.Assign)]
            set { BindableControl.ObjectDifferencePaneControl.DisplayType = value; }
        }

        internal IContextMenu ContextMenuItemStateGetter
        {
            [UsedImplicitly(ImplicitUseKindFlags.Assign)]
            set { BindableControl.ChangesListControl.ContextMenuItemStateGetter = value; }
        }

        internal bool AssociatedUserColumnVisible
        {
            set { BindableControl.ChangesListControl.AssociatedUserColumnVisible = value; }
        }
        internal bool WarningColumnVisible
        {
            set { BindableControl.ChangesListControl.WarningColumnVisible = value; }
        }

        protected override void SetBindableControlEnabledStatus(bool enabled)
        {
            // don't disable the controls, since we're managing the visuals within the diff control as we progress through loading def source data for objects
        }

        /// <summary>
        /// Delegates sorting to the changes list; true includes the associated-user column in the
        /// sort.
        /// </summary>
        public void SetSortOrder(bool includeAssociatedUser)
        {
            BindableControl.ChangesListControl.SetSortOrder(includeAssociatedUser);
        }
    }
}
