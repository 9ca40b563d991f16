/*
 * Holds one tab's state for the selector: text, an enabled flag, an optional drop-down menu, and
 * the layout rectangles the selector fills in. Changes to the text, the enabled flag or the menu
 * raise Changed. So does a change in the menu's item enablement. The owning collection listens to
 * Changed and re-measures and repaints. A nested watcher follows the menu's items and reports
 * whether any item is enabled, which is what ArrowEnabled returns.
 */
using ZalriLio.SqlPrompt.Metadata.Utils;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Controls
{
	public class MiniTab
	{
		public MiniTab()
		{
		}

		#region Tag

		// This will work regardless of the Tag type.
		public object Tag
		{
			set; get;
		}

		#endregion

		#region Text

		private string _text;
		public string Text
		{
			get { return _text; }
			set
			{
				// object.Equals compares strings by value, so assigning the same text again does
				// not raise Changed.
				if (!Equals(_text, value))
				{
					_text = value;
					OnChanged();
				}
			}
		}

		#endregion

		#region DropDownMenu

		public ContextMenuStrip DropDownMenu
		{
			set
			{
				if (!ReferenceEquals(_dropDownMenu, value))
				{
					_dropDownMenu = value;
					// The old menu's watcher goes to DisposeUtils.Dispose before a watcher for the
					// new menu is built. With a null menu no watcher is created, so ArrowEnabled
					// reads false.
					DisposeUtils.Dispose(ref _dropDownMenuEnableEvents);
					if (_dropDownMenu != null)
					{
						_dropDownMenuEnableEvents = new MenuEnableEvents(_dropDownMenu);
						// Subscribing here is what makes the watcher hook the menu and compute its
						// first Enabled value.
						_dropDownMenuEnableEvents.EnabledChanged += _dropDownMenuEnableEvent_EnabledChanged;
					}
					OnChanged();
				}
			}
			get { return _dropDownMenu; }
		}

		private void _dropDownMenuEnableEvent_EnabledChanged(object sender, EventArgs e)
		{
			OnChanged();
		}

		#endregion

		#region Enabled

		private bool _enabled = true;

		public bool Enabled
		{
			set
			{
				if (_enabled != value)
				{
					_enabled = value;
					OnChanged();
				}
			}
			get { return _enabled; }
		}

		public bool ArrowEnabled
		{
			// True only when a menu is attached and at least one of its items is enabled.
			get { return _dropDownMenuEnableEvents != null && _dropDownMenuEnableEvents.Enabled; }
		}

		#endregion

		#region Changed

		public event EventHandler Changed;

		protected void OnChanged()
		{
			EventHandler handler = Changed;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		#endregion

		#region Area

		/// <summary>
		/// Area and DropDownArrowArea are written by the selector's layout pass and read by its
		/// hit-testing and drawing.
		/// </summary>
		Rectangle _area;
		internal Rectangle Area
		{
			set { _area = value; }
			get { return _area; }
		}

		#endregion

		#region DropDownArrowArea

		internal Rectangle DropDownArrowArea
		{
			set; get;
		}

		#endregion

		/// <summary>
		/// Reports whether any item of a menu is enabled. It attaches to the menu and its items
		/// only while EnabledChanged has subscribers. Each item's handler is kept in a dictionary
		/// so it can be detached when the item is removed or on unhook.
		/// </summary>
		sealed class MenuEnableEvents : IDisposable
		{
			public MenuEnableEvents(ContextMenuStrip menu)
			{
				if (menu == null)
					throw new ArgumentNullException(nameof(menu));

				_menu = menu;
			}

			void _menu_ItemRemoved(object sender, ToolStripItemEventArgs e)
			{
				EventHandler handler;
				if (_enabledChangedHandlers.TryGetValue(e.Item, out handler))
				{
					e.Item.EnabledChanged -= handler;
					_enabledChangedHandlers.Remove(e.Item);
				}
				EnableDisable();
			}

			void _menu_ItemAdded(object sender, ToolStripItemEventArgs e)
			{
				// The ContainsKey check keeps an item from being hooked twice.
				if (!_enabledChangedHandlers.ContainsKey(e.Item))
				{
					EventHandler handler = Item_EnabledChanged;
					e.Item.EnabledChanged += handler;
					_enabledChangedHandlers.Add(e.Item, handler);
				}
				EnableDisable();
			}

			private void HookAll()
			{
				_menu.ItemAdded += _menu_ItemAdded;
				_menu.ItemRemoved += _menu_ItemRemoved;
				foreach (ToolStripItem item in _menu.Items)
				{
					EventHandler handler = Item_EnabledChanged;
					item.EnabledChanged += handler;
					_enabledChangedHandlers.Add(item, handler);
				}
				EnableDisable();
			}

			private void UnhookAll()
			{
				_menu.ItemAdded -= _menu_ItemAdded;
				_menu.ItemRemoved -= _menu_ItemRemoved;
				foreach (var pair in _enabledChangedHandlers)
				{
					pair.Key.EnabledChanged -= pair.Value;
				}
				_enabledChangedHandlers.Clear();
			}

			private void EnableDisable()
			{
				var enabled = false;
				foreach (ToolStripItem item in _menu.Items)
				{
					if (item.Enabled)
					{
						enabled = true;
						break;
					}
				}
				Enabled = enabled;
			}

			void Item_EnabledChanged(object sender, EventArgs e)
			{
				EnableDisable();
			}

			public bool Enabled
			{
				get { return _enabled; }
				private set
				{
					// EnabledChanged fires only when the computed value actually flips, not on
					// every item change.
					if (_enabled != value)
					{
						_enabled = value;
						OnEnabledChanged();
					}
				}
			}

			public event EventHandler EnabledChanged
			{
				add
				{
					// The first subscriber triggers HookAll and removing the last one triggers
					// UnhookAll. Before any subscriber, Enabled stays false.
					if (_enabledChanged == null)
						HookAll();
					_enabledChanged += value;
				}
				remove
				{
					_enabledChanged -= value;
					if (_enabledChanged == null)
						UnhookAll();
				}
			}

			private event EventHandler _enabledChanged;

			private void OnEnabledChanged()
			{
				EventHandler handler = _enabledChanged;
				if (handler != null)
					handler(this, EventArgs.Empty);
			}

			public void Dispose()
			{
				// Unhooking is needed only when there are subscribers, because hooks exist only
				// then.
				if (_enabledChanged != null)
				{
					_enabledChanged = null;
					UnhookAll();
				}
			}

			private ContextMenuStrip _menu;
			private bool _enabled;
			private readonly System.Collections.Generic.Dictionary<ToolStripItem, EventHandler> _enabledChangedHandlers =
				new System.Collections.Generic.Dictionary<ToolStripItem, EventHandler>();
		}

		private ContextMenuStrip _dropDownMenu;
		private MenuEnableEvents _dropDownMenuEnableEvents;
	}
}
