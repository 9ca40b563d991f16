/*
 * A context-menu command that opens the retrieve-changes view for the selected database objects.
 * It is shown only on nodes in a linked database and is always enabled when shown. Execution hands
 * the whole object collection to the view controller and does not use the selected node.
 */
using System;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Resources.CommonUI;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI.Menus.Commands
{
    internal class GetLatestChangesMenuCommand : LicenseObeyingMenuCommand
    {
        private readonly IViewController m_ViewController;

        public GetLatestChangesMenuCommand(IViewController viewController) 
            : base(UiStrings.RightClickRetrieveText, UiArtwork.Retrieve16x16)
        {
            if(viewController == null)
            {
                throw new ArgumentNullException("viewController");
            }
            m_ViewController = viewController;
        }

        public override void Execute(SelectedNode selectedNode, IDatabaseObjectCollection databaseObjectCollection)
        {
            m_ViewController.ShowRetrieveChanges(databaseObjectCollection);
        }

        public override bool IsVisibleFor(SelectedNode node)
        {
            // An unlinked node has nothing to retrieve from, so the item is hidden there.
            return node.IsLinked;
        }

        public override bool IsEnabledForNode(SelectedNode node)
        {
            return true;
        }
    }
}
