/*
 * A context-menu command that opens the working folder for the selected objects through the view
 * controller. Its caption is a literal string rather than a UiStrings resource. Visibility
 * requires a linked node and the view controller's per-database answer for the node's DatabaseId.
 * When shown, it is always enabled.
 */
using System;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;

namespace ZalriLio.SQLSourceControl.CommonUI.Menus.Commands
{
    internal class OpenExplorerMenuCommand : LicenseObeyingMenuCommand
    {
        private readonly IViewController m_ViewController;

        public OpenExplorerMenuCommand(IViewController viewController)
            : base("Open Working Folder", UiArtwork.Folder16x16)
        {
            if(viewController == null)
            {
                throw new ArgumentNullException("viewController");
            }
            m_ViewController = viewController;
        }

        public override void Execute(SelectedNode selectedNode, IDatabaseObjectCollection databaseObjectCollection)
        {
            m_ViewController.OpenExplorer(databaseObjectCollection);
        }

        public override bool IsVisibleFor(SelectedNode node)
        {
            // Unlinked nodes return false without asking the view controller.
            if (node.IsLinked)
            {
                return m_ViewController.IsExplorerMenuItemVisible(node.DatabaseId);
            }
            return false;
        }

        public override bool IsEnabledForNode(SelectedNode node)
        {
            return true;
        }
    }
}
