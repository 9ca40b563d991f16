/*
 * A context-menu command that switches to the Link tab through the view controller. It is the
 * counterpart of the commands shown on linked nodes: it appears only when the node is not linked.
 * Execution ignores both the node and the object collection and just activates that tab.
 */
using System;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Resources.CommonUI;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;

namespace ZalriLio.SQLSourceControl.CommonUI.Menus.Commands
{
    internal class LinkDatabaseMenuCommand : LicenseObeyingMenuCommand
    {
        private readonly IViewController m_ViewController;

        public LinkDatabaseMenuCommand(IViewController viewController) 
            : base(UiStrings.RightClickLinkText, UiArtwork.ProductImage16x16_FullColour)
        {
            if(viewController == null)
            {
                throw new ArgumentNullException("viewController");
            }
            m_ViewController = viewController;
        }

        public override void Execute(SelectedNode selectedNode, IDatabaseObjectCollection databaseObjectCollection)
        {
            m_ViewController.ActivateTab(Tab.Link);
        }

        public override bool IsVisibleFor(SelectedNode node)
        {
            // This is the inverse of the IsLinked test used by the linked-only commands.
            return !node.IsLinked;
        }

        public override bool IsEnabledForNode(SelectedNode node)
        {
            return true;
        }
    }
}
