/*
 * Builds SSMS menus as WinForms items by overriding the item factories of the generic
 * MenuManagerShared<ToolStripItem> base. Submenus, action items and separators each become
 * ToolStrip items, and AddToMenu attaches this manager itself to an Object Explorer hierarchy
 * node.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using ZalriLio.SharedSSMS.Menu;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
	public sealed class MenuManager : MenuManagerShared<ToolStripItem>, IWinformsMenuHandler
	{
		protected override ToolStripItem CreateSubMenuItem(ExplorerSubMenuItemBase item, List<ToolStripItem> childItems)
		{
			// The already-built child items become the submenu's dropdown entries, and the image
			// is scaled to fit the item while staying centred.
			ToolStripItem subMenu = new ToolStripMenuItem(item.ItemText, item.ToolStripImage, childItems.ToArray())
			{
				ImageScaling = ToolStripItemImageScaling.SizeToFit,
				ImageAlign = ContentAlignment.MiddleCenter
			};
			
			return subMenu;
		}
		
		protected override ToolStripItem CreateActionItem(ActionExplorerMenuItemBase item)
		{
			// item.OnAction is passed as the click handler, so choosing the entry runs the item's
			// action directly.
			ToolStripItem toolStripActionItem = new ToolStripMenuItem(item.ItemText, item.ToolStripImage, item.OnAction)
			{
				ImageScaling = ToolStripItemImageScaling.SizeToFit,
				ImageAlign = ContentAlignment.MiddleCenter
			};
			
			return toolStripActionItem;
		}

		protected override ToolStripItem CreateSeparator()
		{
			return new ToolStripSeparator();
		}

		protected override void AddToMenu(HierarchyObject menuHierarchy)
		{
			// The hierarchy node receives the manager itself, not a built item, as the handler for
			// its menu.
			menuHierarchy.AddChild("", this);
		}
	}
}
