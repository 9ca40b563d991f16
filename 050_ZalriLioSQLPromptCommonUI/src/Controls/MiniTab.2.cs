/*
 * MiniTab holds the state of one tab (text, enabled flag, an optional drop-down menu and two
 * layout rectangles) and raises Changed when text, enabled flag or menu changes, or when the
 * menu's enabled state flips. When a menu is assigned, the nested MenuEnableEvents wrapper tracks
 * whether any of its items is enabled, and ArrowEnabled reads that result. The wrapper only hooks
 * menu and item events while something subscribes to its EnabledChanged: the first subscriber
 * triggers HookAll, and removing the last one or disposing triggers UnhookAll. Replacing the menu
 * disposes the previous wrapper before a new one is created.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Controls
{
    /// <summary>
    /// Represents state of an individual tab for drawing with the <see cref="MiniTabStrip"/> control.
    /// </summary>
    public class MiniTab
    {
        private bool _enabled = true;

        /// <summary>
        /// Current text of the tab.
        /// </summary>
        public string Text
        {
            get { return _text; }
            set
            {
                // Changed is raised only when the value really differs, so assigning the same text
                // again causes no notification.
                if (_text != value)
                {
                    _text = value;
                    OnChanged();
                }
            }
        }
        private string _text;

        private MenuEnableEvents _dropDownMenuEnableEvents;

        /// <summary>
        /// Optional tab drop-down menu. 
        /// </summary>
        public ContextMenuStrip DropDownMenu
        {
            get { return _dropDownMenu; }
            set
            {
                // Reference comparison means reassigning the same menu instance keeps the existing
                // wrapper and raises nothing.
                if (!ReferenceEquals(_dropDownMenu, value))
                {
                    _dropDownMenu = value;
                    // The previous menu's wrapper is released first, so events from the old menu's
                    // items stop reaching this tab.
                    DisposeUtils.Dispose(ref _dropDownMenuEnableEvents);
                    if (_dropDownMenu != null)
                    {
                        _dropDownMenuEnableEvents = new MenuEnableEvents(_dropDownMenu);
                        // Subscribing here is what makes the wrapper call HookAll and compute its
                        // initial Enabled value; that first computation notifies nobody, so the
                        // OnChanged below reports the new state.
                        _dropDownMenuEnableEvents.EnabledChanged += _dropDownMenuEnableEvents_EnabledChanged;
                    }

                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Raising Changed from here also reports item enable/disable changes, which can change
        /// ArrowEnabled.
        /// </summary>
        private void _dropDownMenuEnableEvents_EnabledChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

        private ContextMenuStrip _dropDownMenu;

        /// <summary>
        /// Tab is disabled when this property is false.
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    OnChanged();
                }
            }
        }

        public bool ArrowEnabled
        {
            // False when there is no menu; otherwise true only if at least one menu item is
            // enabled, e.g. a menu whose three items are all disabled gives false.
            get { return _dropDownMenuEnableEvents != null && _dropDownMenuEnableEvents.Enabled; }
        }

        public object Tag { get; set; }

        public event EventHandler Changed;
        protected virtual void OnChanged()
        {
            // The delegate is copied to a local so a subscriber removed between the null check and
            // the call cannot cause a null invocation.
            var handler = Changed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        internal Rectangle Area
        {
            get { return _area; }
            // Setting the area raises no Changed event.
            set
            {
                _area = value;
            }
        }
        private Rectangle _area;

        internal Rectangle DropDownArrowArea { get; set; }

        /// <summary>
        /// Watches a context menu's items and exposes Enabled as true when any item is enabled,
        /// raising EnabledChanged when that aggregate flips.
        /// </summary>
        private class MenuEnableEvents : IDisposable
        {
            public MenuEnableEvents(ContextMenuStrip menu)
            {
                if (menu == null)
                    throw new ArgumentNullException("menu");

                _menu = menu;
            }

            private void _menu_ItemRemoved(object sender, ToolStripItemEventArgs e)
            {
                EventHandler handler;
                // Only items that carry a stored handler are unhooked; the aggregate is then
                // recomputed without the removed item.
                if (_enabledChangedHandlers.TryGetValue(e.Item, out handler))
                {
                    e.Item.EnabledChanged -= handler;
                    _enabledChangedHandlers.Remove(e.Item);
                }

                EnableDisable();
            }

            private void _menu_ItemAdded(object sender, ToolStripItemEventArgs e)
            {
                // The check keeps an already tracked item from getting a second handler, which
                // Dictionary.Add would also reject with an exception.
                if (!_enabledChangedHandlers.ContainsKey(e.Item))
                {
                    var handler = new EventHandler(Item_EnabledChanged);
                    e.Item.EnabledChanged += handler;
                    _enabledChangedHandlers.Add(e.Item, handler);
                }

                EnableDisable();
            }

            private void HookAll()
            {
                _menu.ItemAdded += _menu_ItemAdded;
                _menu.ItemRemoved += _menu_ItemRemoved;

                foreach (ToolStripItem menuItem in _menu.Items)
                {
                    var handler = new EventHandler(Item_EnabledChanged);
                    menuItem.EnabledChanged += handler;
                    _enabledChangedHandlers.Add(menuItem, handler);
                }

                EnableDisable();
            }

            private void UnhookAll()
            {
                _menu.ItemAdded -= _menu_ItemAdded;
                _menu.ItemRemoved -= _menu_ItemRemoved;

                // Handlers are detached while enumerating and the dictionary is cleared only
                // afterwards, because changing it during enumeration would throw.
                foreach (var kvp in _enabledChangedHandlers)
                {
                    kvp.Key.EnabledChanged -= kvp.Value;
                }

                _enabledChangedHandlers.Clear();
            }

            private void EnableDisable()
            {
                // An empty menu leaves this false, so the arrow reports disabled.
                var anyEnabled = false;
                foreach (ToolStripItem item in _menu.Items)
                {
                    if (item.Enabled)
                    {
                        anyEnabled = true;
                        break;
                    }
                }

                Enabled = anyEnabled;
            }

            private void Item_EnabledChanged(object sender, EventArgs e)
            {
                EnableDisable();
            }

            public bool Enabled
            {
                get { return _enabled; }
                private set
                {
                    if (_enabled != value)
                    {
                        _enabled = value;
                        OnEnabledChanged();
                    }
                }
            }
            private bool _enabled;

            private ContextMenuStrip _menu;
            private readonly System.Collections.Generic.Dictionary<ToolStripItem, EventHandler> _enabledChangedHandlers
                                            = new System.Collections.Generic.Dictionary<ToolStripItem, EventHandler>();
            /// <summary>
            /// A null backing delegate means there are no subscribers; the add and remove accessors
            /// use this to decide when to hook or unhook.
            /// </summary>
            private event EventHandler _enabledChanged;

            public event EventHandler EnabledChanged
            {
                add
                {
                    if (_enabledChanged == null)
                    {
                        // HookAll runs before the new handler is added, so its initial
                        // EnableDisable does not raise the event to that subscriber.
                        HookAll();
                    }

                    _enabledChanged += value;
                }
                remove
                {
                    _enabledChanged -= value;

                    // Removing the last subscriber detaches every menu and item handler.
                    if (_enabledChanged == null)
                    {
                        UnhookAll();
                    }
                }
            }

            protected virtual void OnEnabledChanged()
            {
                var handler = _enabledChanged;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }

            public void Dispose()
            {
                // Dispose unhooks only while subscribers exist, so a second Dispose, or one with
                // no subscribers, does nothing.
                if (_enabledChanged != null)
                {
                    _enabledChanged = null;
                    UnhookAll();
                }
            }
        }
    }
}
