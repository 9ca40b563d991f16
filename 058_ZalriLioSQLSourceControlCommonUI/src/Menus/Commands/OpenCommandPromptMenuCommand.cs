/*
 * A context-menu command that opens a command prompt for the selected objects through the view
 * controller. It is shown only when the node is linked and the view controller also reports that
 * the command-prompt item should be visible for the node's DatabaseId.
 */
using System;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Resources.CommonUI;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI.Menus.Commands
{
    internal class OpenCommandPromptMenuCommand : LicenseObeyingMenuCommand
    {
        private readonly IViewController m_ViewController;

        public OpenCommandPromptMenuCommand(IViewController viewController) 
            : base(UiStrings.RightClickOpenCommandPromptText, UiArtwork.Cmd16x16)
        {
            if(viewController == null)
            {
                throw new ArgumentNullException("viewController");
            }
            m_ViewController = viewController;
        }

        public override void Execute(SelectedNode selectedNode, IDatabaseObjectCollection databaseObjectCollection)
        {
            m_ViewController.OpenCommandPrompt(databaseObjectCollection);
        }

        public override bool IsVisibleFor(SelectedNode node)
        {
            // The link test comes first, so the view controller is asked only about linked
            // databases.
            if (node.IsLinked)
            {
                // The view controller makes the final decision per database.
                return m_ViewController.IsCommandPromptMenuItemVisible(node.DatabaseId);
            }
            return false;
        }

        public override bool IsEnabledForNode(SelectedNode node)
        {
            return true;
        }
    }
}
