/*
 * A context-menu command that opens the revert window for the selected objects through the
 * WinForms dialog launcher. It is shown on any node in a linked database and is always enabled
 * there. Execution passes the whole object collection and ignores the selected node. Any narrowing
 * of what is reverted happens in the launched window, not here.
 */
using System;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Resources.CommonUI;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI.Menus.Commands
{
    internal class RevertChangesMenuCommand : LicenseObeyingMenuCommand
    {
        private readonly IWinformsAuxiliaryDialogLauncher m_WinformsAuxiliaryDialogLauncher;

        public RevertChangesMenuCommand(IWinformsAuxiliaryDialogLauncher winformsAuxiliaryDialogLauncher)
            : base(UiStrings.RightClickRevertChangesText, UiArtwork.UndoBlue16x16)
        {
            if (winformsAuxiliaryDialogLauncher == null)
            {
                throw new ArgumentNullException("winformsAuxiliaryDialogLauncher");
            }
            m_WinformsAuxiliaryDialogLauncher = winformsAuxiliaryDialogLauncher;
        }

        public override void Execute(SelectedNode selectedNode, IDatabaseObjectCollection databaseObjectCollection)
        {
            m_WinformsAuxiliaryDialogLauncher.ShowRevertWindow(databaseObjectCollection);
        }

        public override bool IsVisibleFor(SelectedNode node)
        {
            // Visibility depends only on the link state and not on the object types.
            return node.IsLinked;
        }

        public override bool IsEnabledForNode(SelectedNode node)
        {
            return true;
        }
    }
}
