/*
 * A context-menu command that shows history for the selected objects. It uses two collaborators.
 * The view controller decides visibility for the node's DatabaseId, but only when the node is
 * linked. The WinForms dialog launcher opens the history window. Execution passes the object
 * collection, an empty list for the title, and HistoryType.Database, so the history is requested
 * at database level whatever kind of node was clicked.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.Resources.CommonUI;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI.Menus.Commands
{
    internal class ShowHistoryMenuCommand : LicenseObeyingMenuCommand
    {
        private readonly IViewController m_ViewController;
        private readonly IWinformsAuxiliaryDialogLauncher m_WinformsAuxiliaryDialogLauncher;

        public ShowHistoryMenuCommand(IViewController viewController, IWinformsAuxiliaryDialogLauncher winformsAuxiliaryDialogLauncher)
            : base(UiStrings.RightClickShowHistoryText, UiArtwork.ShowHistory16x16)
        {
            if(viewController == null)
            {
                throw new ArgumentNullException("viewController");
            }
            if (winformsAuxiliaryDialogLauncher == null)
            {
                throw new ArgumentNullException("winformsAuxiliaryDialogLauncher");
            }
            m_ViewController = viewController;
            m_WinformsAuxiliaryDialogLauncher = winformsAuxiliaryDialogLauncher;
        }

        public override void Execute(SelectedNode selectedNode, IDatabaseObjectCollection databaseObjectCollection)
        {
            // The title argument is a list of strings, and an empty list supplies no title
            // entries.
            var emptyTitle = new List<string>();
            m_WinformsAuxiliaryDialogLauncher.ShowHistory(databaseObjectCollection, emptyTitle, HistoryType.Database);
        }

        public override bool IsVisibleFor(SelectedNode node)
        {
            // An unlinked node has no history to show, so the view controller is not asked.
            if (node.IsLinked)
            {
                return m_ViewController.IsHistoryMenuItemVisible(node.DatabaseId);
            }
            return false;
        }

        public override bool IsEnabledForNode(SelectedNode node)
        {
            return true;
        }
    }
}
