/*
 * A context-menu command that unlinks the current database from source control. It is shown on any
 * linked node. Execution ignores the selected node and the collection and asks the view controller
 * for the current linked database. If the view controller cannot supply one, Execute throws
 * InvalidOperationException instead of doing nothing. Otherwise it passes those details to the
 * view controller's unlink call.
 */
using System;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Resources.CommonUI;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
namespace ZalriLio.SQLSourceControl.CommonUI.Menus.Commands
{
    internal class UnlinkDatabaseMenuCommand : LicenseObeyingMenuCommand
    {
        private readonly IViewController m_ViewController;

        public UnlinkDatabaseMenuCommand(IViewController viewController)
            : base(UiStrings.RightClickUnlinkText, UiArtwork.Unlink16x16)
        {
            if(viewController == null)
            {
                throw new ArgumentNullException("viewController");
            }
            m_ViewController = viewController;
        }

        public override void Execute(SelectedNode selectedNode, IDatabaseObjectCollection databaseObjectCollection)
        {
            // The database to unlink comes from the view controller's notion of the current
            // database, not from selectedNode.
            if (!m_ViewController.TryGetCurrentLinkedDatabase(out IMigrationsLinkedDatabaseDetails databaseDetails))
            {
                throw new InvalidOperationException("Could not get current database details");
            }
            m_ViewController.UnLinkDatabaseFromSourceControl(databaseDetails);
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
