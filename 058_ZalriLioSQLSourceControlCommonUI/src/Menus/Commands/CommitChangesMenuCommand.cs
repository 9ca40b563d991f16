/*
 * A context-menu command that opens the commit-changes view for the selected object collection
 * through the view controller. It appears only on linked nodes; once shown, it is enabled whenever
 * the base class reports a current license, because its own node check always returns true.
 */
using System;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI.Menus.Commands
{
    internal class CommitChangesMenuCommand : LicenseObeyingMenuCommand
    {
        private readonly IViewController m_ViewController;

        public CommitChangesMenuCommand(IViewController viewController)
            : base(UiStrings.RightClickCommitText,
                   UiArtwork.Commit16x16)
        {
            if (viewController == null) throw new ArgumentNullException("viewController");
            m_ViewController = viewController;
        }

        public override void Execute(SelectedNode selectedNode, IDatabaseObjectCollection databaseObjectCollection)
        {
            // The selected node is not read here; only the object collection goes to the view
            // controller.
            m_ViewController.ShowCommitChanges(databaseObjectCollection);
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
