/*
 * A context-menu command that opens the filtering configuration window and passes it the object
 * types held in the selected collection. It is visible only for linked nodes, and it leaves
 * enabling to the license check in its base class because its own node check always returns true.
 */
using System;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI.Menus.Commands
{
    internal class ConfigureFilteringMenuCommand : LicenseObeyingMenuCommand
    {
        private readonly IWinformsAuxiliaryDialogLauncher m_WinformsAuxiliaryDialogLauncher;

        public ConfigureFilteringMenuCommand(IWinformsAuxiliaryDialogLauncher winformsAuxiliaryDialogLauncher)
            : base(UiStrings.RightClickConfigureFilteringText,
                   UiArtwork.ConfigureFiltering16x16)
        {
            if (winformsAuxiliaryDialogLauncher == null) throw new ArgumentNullException("winformsAuxiliaryDialogLauncher");
            m_WinformsAuxiliaryDialogLauncher = winformsAuxiliaryDialogLauncher;
        }

        public override void Execute(SelectedNode selectedNode, IDatabaseObjectCollection databaseObjectCollection)
        {
            // The window gets only the collection's contained object types, not the clicked node,
            // so filtering is scoped by type.
            m_WinformsAuxiliaryDialogLauncher.ShowConfigureFilteringWindow(databaseObjectCollection.ContainedObjectTypes);
        }

        public override bool IsVisibleFor(SelectedNode node)
        {
            return node.IsLinked;
        }

        public override bool IsEnabledForNode(SelectedNode node)
        {
            return true;
        }
    }
}
