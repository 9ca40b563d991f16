/*
 * Builds Object Explorer context menu entries of a component type T for the currently selected
 * node, from the registered ExplorerMenuItems filtered by AppliesTo. Subclasses supply how
 * separators, action items and submenus are created and how they are attached to a menu handler.
 * AddToMenuIfNeeded attaches each handler once, and GetMenuItems rebuilds the list from the
 * current selection on every call. The IMenuHandler members do nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using ZalriLio.SharedSSMS.Menu;
using ZalriLio.SharedSSMS.ObjectExplorer;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
    public abstract class MenuManagerShared<T> : IObjectExplorerMenuManager, IMenuHandler
        where T : Component
    {
        /// <summary>
        /// Menu handlers already given this manager's items, compared with List.Contains so each is
        /// attached at most once.
        /// </summary>
        private readonly List<HierarchyObject> m_HandledMenus = new List<HierarchyObject>();
        private IList<ExplorerMenuItemBase> m_MenuItemBases;

        // IMenuHandler methods
        event EventHandler IMenuHandler.OnRefresh
        {
            // Subscriptions are discarded, so handlers added to OnRefresh are never called.
            add { }
            remove { }
        }

        protected abstract void AddToMenu(HierarchyObject menuHandler);
        protected abstract T CreateSeparator();
        protected abstract T CreateSubMenuItem(ExplorerSubMenuItemBase item, IObjectExplorerNode oeNode, List<T> childItems);
        protected abstract T CreateActionItem(ActionExplorerMenuItemBase item, IObjectExplorerNode oeNode);

        public void FillMenuCommands(IMenuCommandService menuCommands)
        {
        }

        public void UpdateMenuCommandsStatus(MenuCommand menuCommand)
        {
        }

        public void DoDefaultAction()
        {
        }

        public void InvokeProperties()
        {
        }

        public INodeInformation Parent { get; set; }

        public CommandID ContextMenuID
        {
            get { return null; }
        }

        /// <summary>
        /// The result keeps the registration order of ExplorerMenuItems; an empty result means no
        /// items apply to the node.
        /// </summary>
        protected List<ExplorerMenuItemBase> GetApplicableMenuItems(IObjectExplorerNode oeNode)
        {
            var applicableMenuItems = new List<ExplorerMenuItemBase>();
            foreach (ExplorerMenuItemBase item in ExplorerMenuItems)
            {
                if (item.AppliesTo(oeNode))
                {
                    applicableMenuItems.Add(item);
                }
            }

            return applicableMenuItems;
        }

        public IList<ExplorerMenuItemBase> ExplorerMenuItems
        {
            // The list is created on first access and shared by every caller, so items added to
            // the returned list are what later menus are built from.
            get { return m_MenuItemBases ?? (m_MenuItemBases = new List<ExplorerMenuItemBase>()); }
        }

        void IObjectExplorerMenuManager.AddToMenuIfNeeded(object menuHandlerObject)
        {
            var menuHandler = (HierarchyObject) menuHandlerObject;
            // A handler is attached only when the current selection has at least one applicable
            // item. If none apply now it is not recorded, so a later call can still attach it.
            if (!m_HandledMenus.Contains(menuHandler) && GetMenuItems().Length > 0)
            {
                AddToMenu(menuHandler);
                m_HandledMenus.Add(menuHandler);
            }
        }

        public T[] GetMenuItems()
        {
            IObjectExplorerNode oeNode = SharedSSMS.ObjectExplorer.ObjectExplorer.ObjectExplorerSelection;
            List<ExplorerMenuItemBase> applicableMenuItems = GetApplicableMenuItems(oeNode);
            if (applicableMenuItems.Count == 0)
            {
                return new T[0];
            }
            // The applicable items are framed by one separator before and one after; example: two
            // applicable actions give four entries.
            var menuItems = new List<T>{CreateSeparator()};
            menuItems.AddRange(WrapMenuItems(applicableMenuItems, oeNode));
            menuItems.Add(CreateSeparator());

            return menuItems.ToArray();
        }

        private List<T> WrapMenuItems(IEnumerable<ExplorerMenuItemBase> applicableMenuItems, IObjectExplorerNode oeNode)
        {
            var menuItems = new List<T>();
            // Each item is checked against the four kinds in this order, and the first match
            // decides.
            foreach (ExplorerMenuItemBase i in applicableMenuItems)
            {
                var actionItem = i as ActionExplorerMenuItemBase;
                var subMenuItem = i as ExplorerSubMenuItemBase;
                var separator = i as ExplorerMenuSeparatorBase;
                var itemList = i as DynamicMenuItemListBase;
                if (actionItem != null)
                {
                    T sMenu = CreateActionItem(actionItem, oeNode);
                    menuItems.Add(sMenu);
                }
                else if (subMenuItem != null)
                {
                    // Children are wrapped recursively before the submenu is created, so
                    // CreateSubMenuItem receives finished child components.
                    List<T> childItems = WrapMenuItems(subMenuItem.GetApplicableChildren(oeNode), oeNode);
                    T sMenu = CreateSubMenuItem(subMenuItem, oeNode, childItems);
                    menuItems.Add(sMenu);
                }
                else if (separator != null)
                {
                    T menuBaseCollaboration = CreateSeparator();
                    menuItems.Add(menuBaseCollaboration);
                }
                else if (itemList != null)
                {
                    // Dynamic lists are flattened: their applicable children are wrapped and
                    // inserted at this position instead of being nested under a submenu.
                    foreach (var menuItem in WrapMenuItems(itemList.GetApplicableChildren(oeNode), oeNode))
                    {
                        menuItems.Add(menuItem);
                    }
                }
                else
                {
                    // Any other item kind stops the whole menu build with an exception.
                    throw new InvalidOperationException(string.Format("Didn't know how to handle menu item {0}", i));
                }
            }
            return menuItems;
        }
    }
}
