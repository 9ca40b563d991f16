/*
 * A context-menu command that opens the configure-data window for the selected objects. It appears
 * only on nodes in a linked database, and it is enabled only when the node's object types include
 * Table. Execution passes only the object ids from the collection to the dialog launcher and
 * ignores the selected node.
 */
using System;
using System.Linq;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Resources.CommonUI;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.Shared.SQL;
using ObjectType = ZalriLio.DalbeBex.Engine.ObjectType;

namespace ZalriLio.SQLSourceControl.CommonUI.Menus.Commands
{
    internal class ConfigureStaticDataMenuCommand : LicenseObeyingMenuCommand
    {
        private readonly IWinformsAuxiliaryDialogLauncher m_WinformsAuxiliaryDialogLauncher;

        public ConfigureStaticDataMenuCommand(IWinformsAuxiliaryDialogLauncher winformsAuxiliaryDialogLauncher) 
            : base(UiStrings.RightClickConfigureDataText, UiArtwork.ConfigureData16x16)
        {
            if (winformsAuxiliaryDialogLauncher == null)
            {
                throw new ArgumentNullException("winformsAuxiliaryDialogLauncher");
            }
            m_WinformsAuxiliaryDialogLauncher = winformsAuxiliaryDialogLauncher;
        }

        public override void Execute(SelectedNode selectedNode, IDatabaseObjectCollection databaseObjectCollection)
        {
            m_WinformsAuxiliaryDialogLauncher.ShowConfigureDataWindow(databaseObjectCollection.ObjectIds);
        }

        public override bool IsVisibleFor(SelectedNode node)
        {
            // Visibility depends only on the link state, so on a linked node the item is shown
            // even when it is disabled.
            return node.IsLinked;
        }

        public override bool IsEnabledForNode(SelectedNode node)
        {
            // Contains enables the item when any of the node's types is Table, even if other types
            // are mixed in.
            return node.ObjectTypes.Contains(ObjectType.Table);
        }
    }
}
