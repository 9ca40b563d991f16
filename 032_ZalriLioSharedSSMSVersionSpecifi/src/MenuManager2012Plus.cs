/*
 * Turns shared menu definitions into WinForms ToolStrip items and places this manager inside an
 * Object Explorer menu hierarchy. The overrides build separators, sub-menus and action items.
 * Enabled and checked state are taken from the given node when each item is created. AddToMenu
 * reaches into the hierarchy's private lists through reflection, so it depends on those field
 * names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using ZalriLio.SharedSSMS.Menu;
using ZalriLio.SharedSSMS.ObjectExplorer;
using ZalriLio.SharedSSMS.Util;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
    public abstract class MenuManager2012Plus : MenuManagerShared<ToolStripItem>, IWinformsMenuHandler
    {
        protected override ToolStripItem CreateSeparator()
        {
            return new ToolStripSeparator();
        }

        /// <summary>
        /// The child items must already be built, because they are handed to the constructor as an
        /// array. Enabled and Checked are evaluated once, at creation, not when the menu opens.
        /// </summary>
        protected override ToolStripItem CreateSubMenuItem(ExplorerSubMenuItemBase item, IObjectExplorerNode oeNode, List<ToolStripItem> childItems)
        {
            return new ToolStripMenuItem(item.ItemText, item.ToolStripImage, childItems.ToArray())
            {
                ImageScaling = ToolStripItemImageScaling.SizeToFit,
                ImageAlign = System.Drawing.ContentAlignment.MiddleCenter,
                Enabled = item.EnabledFor(oeNode),
                Checked = item.CheckedFor(oeNode)
            };
        }

        /// <summary>
        /// The item's OnAction becomes the click handler.
        /// </summary>
        protected override ToolStripItem CreateActionItem(ActionExplorerMenuItemBase item, IObjectExplorerNode oeNode)
        {
            return new ToolStripMenuItem(item.ItemText, item.ToolStripImage, item.OnAction)
            {
                ImageScaling = ToolStripItemImageScaling.SizeToFit,
                ImageAlign = System.Drawing.ContentAlignment.MiddleCenter,
                Enabled = item.EnabledFor(oeNode),
                Checked = item.CheckedFor(oeNode)
            };
        }

        protected override void AddToMenu(HierarchyObject menuHierarchy)
        {
            AddChild(menuHierarchy);
        }

        /// <summary>
        /// The manager is registered in subMenus unconditionally. In menuItemsInOrder it is placed
        /// after the first matching default handler, or at the end.
        /// </summary>
        private void AddChild(HierarchyObject hierarchy)
        {
            var subMenus = ReflectionUtils.GetFieldValue<HierarchyObject, ArrayList>(hierarchy, "subMenus");
            var myItems = ReflectionUtils.GetFieldValue<HierarchyObject, ArrayList>(hierarchy, "menuItemsInOrder");

            subMenus.Add(this);

            int insertAt = -1;
            for (var i = 0; i < myItems.Count; i++)
            {
                // Entries that are not IMenuHandler, or have no ContextMenuID, are skipped.
                var item = myItems[i] as IMenuHandler;
                if (item == null)
                    continue;
                var itemId = item.ContextMenuID;
                if (itemId == null) continue;
                // A match needs the fixed GUID, ID 4 and this exact handler type name; the loop
                // stops at the first one.
                if (itemId.Guid.ToString() == "b574f3b6-89b8-4b45-9255-e393c072441b" && itemId.ID == 4 && item.GetType().FullName == "Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer.DefaultMenuHandler")
                {
                    insertAt = i;
                    break;
                }
            }

            if (insertAt == -1)
            {
                myItems.Add(this);
            }
            else
            {
                // A match at index 2 puts this manager at index 3, directly after that handler.
                myItems.Insert(insertAt + 1, this);
            }
        }
    }
}
