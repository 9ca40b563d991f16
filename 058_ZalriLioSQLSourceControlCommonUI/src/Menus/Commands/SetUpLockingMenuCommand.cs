/*
 * A context-menu command that opens the object-locking setup view. Unlike the other commands, its
 * visibility ignores the selected node entirely. It depends only on
 * ObjectLockingStatusProvider.CanSetupInCurrentContext, so it appears only while locking is usable
 * but not yet installed in the current context. Execution also ignores the node and collection and
 * asks the view controller to show the locking view.
 */
using System;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Resources.CommonUI;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
namespace ZalriLio.SQLSourceControl.CommonUI.Menus.Commands
{
    internal class SetUpLockingMenuCommand : LicenseObeyingMenuCommand
    {
        private readonly IShowViewController m_ViewController;
        private readonly IObjectLockingStatusProvider m_ObjectLockingStatusProvider;

        public SetUpLockingMenuCommand(
            IObjectLockingStatusProvider objectLockingStatusProvider,
            IShowViewController viewController) : 
            base(UiStrings.SetUpObjectLocking, UiArtwork.SetUpLocking)
        {
            if (objectLockingStatusProvider == null) throw new ArgumentNullException("objectLockingStatusProvider");
            if (viewController == null) throw new ArgumentNullException("viewController");

            m_ObjectLockingStatusProvider = objectLockingStatusProvider;
            m_ViewController = viewController;
        }

        public override void Execute(SelectedNode selectedNode, IDatabaseObjectCollection databaseObjectCollection)
        {
            m_ViewController.ShowObjectLocking();
        }

        public override bool IsVisibleFor(SelectedNode node)
        {
            // Once locking is installed, this returns false and the item disappears, while the
            // lock and unlock items can start to appear.
            return m_ObjectLockingStatusProvider.CanSetupInCurrentContext();
        }

        public override bool IsEnabledForNode(SelectedNode node)
        {
            return true;
        }
    }
}
