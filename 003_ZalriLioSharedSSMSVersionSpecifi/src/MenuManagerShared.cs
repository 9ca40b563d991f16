/*
 * Builds Object Explorer context menu entries of a UI-specific type T from a shared list of menu
 * item descriptions. AddToMenuIfNeeded attaches to each HierarchyObject at most once, and only
 * when the current selection has applicable items; the derived class's AddToMenu does the
 * attaching. GetMenuItems filters the items for the selected node and wraps them, recursing into
 * submenus and dynamic lists, between two separators. The IMenuHandler members are empty stubs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using ZalriLio.SharedSSMS.Menu;
using ZalriLio.SharedSSMS.ObjectExplorer;
using ZalriLio.Shared.Utils;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
	public abstract class MenuManagerShared<T> : IObjectExplorerMenuManager, IMenuHandler where T : Component
	{
		/// <summary>
		/// Handlers already attached to, so the same HierarchyObject never gets the menu twice.
		/// </summary>
		private readonly List<HierarchyObject> m_HandledMenus = new List<HierarchyObject>();
		/// <summary>
		/// Created lazily by ExplorerMenuItems, which is where entries are added.
		/// </summary>
		private IList<ExplorerMenuItemBase> m_MenuItemBases;

		protected abstract void AddToMenu(HierarchyObject menuHandler);
		protected abstract T CreateSeparator();
		protected abstract T CreateSubMenuItem(ExplorerSubMenuItemBase item, List<T> childItems);
		protected abstract T CreateActionItem(ActionExplorerMenuItemBase item);

		/// <summary>
		/// Subscriptions are dropped, so no refresh event is ever raised.
		/// </summary>
		event EventHandler IMenuHandler.OnRefresh
		{
			add {}
			remove {}
		}

		public void FillMenuCommands(IMenuCommandService menuCommands)
		{}

		public void UpdateMenuCommandsStatus(MenuCommand menuCommand)
		{}

		public void DoDefaultAction()
		{}

		public void InvokeProperties()
		{}

		public INodeInformation Parent { get; set; }

		public CommandID ContextMenuID
		{
			get { return null; }
		}

		protected List<ExplorerMenuItemBase> GetApplicableMenuItems(IObjectExplorerNode oeNode)
		{
			List<ExplorerMenuItemBase> list = new List<ExplorerMenuItemBase>();
			foreach (ExplorerMenuItemBase baseItem in ExplorerMenuItems)
			{
				if (baseItem.AppliesTo(oeNode))
					list.Add(baseItem);
			}
			return list;
		}

		public IList<ExplorerMenuItemBase> ExplorerMenuItems
		{
			get
			{
				return this.m_MenuItemBases ?? (this.m_MenuItemBases = new List<ExplorerMenuItemBase>());
			}
		}

		void IObjectExplorerMenuManager.AddToMenuIfNeeded(object menuHandlerObject)
		{
			// A non-HierarchyObject argument makes this cast throw InvalidCastException.
			var handler = (HierarchyObject) menuHandlerObject;
			if (m_HandledMenus.Contains(handler))
				return;

			// This looks a bit odd, but it works around a bug where we are added 
			// to a handler that Zalrilio are no longer interested in, and there 
			// are no relevant menu items for
			if (GetMenuItems().Length > 0)
			{
				// A handler skipped because nothing applied is not recorded, so a later call
				// checks it again.
				AddToMenu(handler);
				m_HandledMenus.Add(handler);
			}
		}

		public T[] GetMenuItems()
		{
			// Items are chosen for whatever node is selected in Object Explorer at call time.
			IObjectExplorerNode oeNode = ObjectExplorer.ObjectExplorer.ObjectExplorerSelection;

			List<ExplorerMenuItemBase> applicableMenuItems = GetApplicableMenuItems(oeNode);
			if (applicableMenuItems.Count == 0)
				return new T[0];

			List<T> items = new List<T>();
			items.Add(CreateSeparator());
			items.AddRange(WrapMenuItems(applicableMenuItems, oeNode));
			items.Add(CreateSeparator());
			return items.ToArray();
		}

		/// <summary>
		/// Each item is matched by type in a fixed order: action, submenu, separator, dynamic list;
		/// any other type throws.
		/// </summary>
		private List<T> WrapMenuItems(IEnumerable<ExplorerMenuItemBase> applicableMenuItems, IObjectExplorerNode oeNode)
		{
			List<T> result = new List<T>();
			foreach (ExplorerMenuItemBase item in applicableMenuItems)
			{
				var actionExplorerMenuItemBase = item as ActionExplorerMenuItemBase;
				var submenuItem = item as ExplorerSubMenuItemBase;
				var separator = item as ExplorerMenuSeparatorBase;
				var dynamicListMenu = item as DynamicMenuItemListBase;

				if (actionExplorerMenuItemBase != null)
				{
					T actionItem = CreateActionItem(actionExplorerMenuItemBase);
					result.Add(actionItem);
				}
				else if (submenuItem != null)
				{
					List<T> childItems = WrapMenuItems(submenuItem.GetApplicableChildren(oeNode), oeNode);
					T wrappedSubMenu = CreateSubMenuItem(submenuItem, childItems);
					result.Add(wrappedSubMenu);
				}
				else if (separator != null)
				{
					T separatorItem = CreateSeparator();
					result.Add(separatorItem);
				}
				else if (dynamicListMenu != null)
				{
					// Children of a dynamic list are inlined at the current level instead of being
					// nested under a submenu.
					List<T> childItems = WrapMenuItems(dynamicListMenu.GetApplicableChildren(oeNode), oeNode);
					foreach (T childItem in childItems)
					{
						result.Add(childItem);
					}
				}
				else
					throw new InvalidStateException("Didn't know how to handle menu item {0}", item);
			}

			return result;
		}
	}
}
