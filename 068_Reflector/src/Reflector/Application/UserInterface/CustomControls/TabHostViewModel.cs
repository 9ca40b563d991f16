/*
 * Tracks a row of document tabs, pairing each tab model with a TabButton placed in an optional
 * layout panel, and gives every tab its own back/forward history. Adding, reusing, closing and
 * selecting tabs keep two inverse dictionaries, an ordered button list, an observable model list
 * and the per-button histories in step, then raise events. StopChatting and StartChatting calls
 * must be paired: while any StopChatting is outstanding, LayoutPanelChanged, TabAdded and
 * TabRemoved are not raised, and the last StartChatting raises ViewModelContentChanged. Back and
 * Forward step the selected tab's own history and show the result in that same tab.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Reflector.Application.Util;
using Reflector.Application.UserInterface.History;
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;
using Reflector.Application.Cache;
using Reflector.Application.AssemblyBrowser;

namespace Reflector.Application.UserInterface.CustomControls
{
    internal class TabHostViewModel : AbstractHistory<ITabModel>, IHistory<ITabModel>
    {
        /// <summary>
        /// The constructor's own TabAdded and TabRemoved handlers select a newly added tab and
        /// start a removed button's close animation. Both events are raised only while IsChatty, so
        /// the handlers only run then, except that OnTabRemoved calls the removal handler directly
        /// while quiet.
        /// </summary>
        public TabHostViewModel()
            : base()
        {
            this.TabAdded += new EventHandler<TabHostViewModelEventArgs>(TabHostViewModel_TabAdded);
            this.TabRemoved += new EventHandler<TabHostViewModelEventArgs>(TabHostViewModel_TabRemoved);
        }

        /// <summary>
        /// m_ModelsToButtons and m_ButtonsToModels are inverse maps, and every add, reuse or remove
        /// updates both.
        /// </summary>
        private readonly IDictionary<ITabModel, TabButton> m_ModelsToButtons = new Dictionary<ITabModel, TabButton>();
        private readonly IDictionary<TabButton, ITabModel> m_ButtonsToModels = new Dictionary<TabButton, ITabModel>();
        /// <summary>
        /// Live buttons in on-screen order; a removed button leaves this list at once, even while
        /// its close animation still runs in the panel.
        /// </summary>
        private readonly IList<TabButton> m_Buttons = new List<TabButton>();
        /// <summary>
        /// Holds the same models as the maps, but in the order they were added or swapped in, not
        /// in screen order.
        /// </summary>
        private readonly ObservableCollection<ITabModel> m_ObservableModels = new ObservableCollection<ITabModel>();

        public event EventHandler ViewModelContentChanged;
        private void OnViewModelContentChanged()
        {
            EventHelper.FireIndescribablyBoringEvent(this, this.ViewModelContentChanged);
        }

        private readonly object m_BeQuietLock = new object();
        /// <summary>
        /// Nesting depth of StopChatting calls; zero means events are raised.
        /// </summary>
        private int m_BeQuietCount;
        public void StopChatting()
        {
            lock (m_BeQuietLock)
            {
                m_BeQuietCount++;
            }
        }
        /// <summary>
        /// Decrements the depth, clamped at zero, and raises ViewModelContentChanged whenever the
        /// depth ends at zero, even if it was zero already.
        /// </summary>
        public void StartChatting()
        {
            bool fireUpdate = false;
            lock (m_BeQuietLock)
            {
                --m_BeQuietCount;
                if (m_BeQuietCount < 0) m_BeQuietCount = 0;
                if (m_BeQuietCount == 0) fireUpdate = true;
            }
            if (fireUpdate) this.OnViewModelContentChanged();
        }
        public bool IsChatty
        {
            get
            {
                lock (m_BeQuietLock)
                {
                    return m_BeQuietCount <= 0;
                }
            }
        }
        private void RegisterPendingUpdateToFire()
        {
        }

        private Panel m_LayoutPanel;
        public event EventHandler<EventArgs> LayoutPanelChanged;
        protected virtual void OnLayoutPanelChanged()
        {
            if (this.IsChatty && this.LayoutPanelChanged != null) this.LayoutPanelChanged(this, EventArgs.Empty);
        }
        public Panel LayoutPanel
        {
            get
            {
                return m_LayoutPanel;
            }
            set
            {
                // Moves every live button from the old panel to the new one in m_Buttons order; a
                // button that is still animating closed is not in m_Buttons, so it stays in the
                // old panel.
                if (m_LayoutPanel != value)
                {
                    if (m_LayoutPanel != null)
                    {
                        foreach (TabButton tabButton in m_Buttons)
                        {
                            m_LayoutPanel.Children.Remove(tabButton);
                        }
                        m_LayoutPanel.UpdateLayout();
                    }

                    m_LayoutPanel = value;

                    if (m_LayoutPanel != null)
                    {
                        foreach (TabButton tabButton in m_Buttons)
                        {
                            m_LayoutPanel.Children.Add(tabButton);
                        }
                        m_LayoutPanel.UpdateLayout();
                    }
                    
                    OnLayoutPanelChanged();
                }
            }
        }

        private ITabToolTipProvider m_ToolTipProvider;
        public ITabToolTipProvider ToolTipProvider
        {
            get { return m_ToolTipProvider; }
            set { m_ToolTipProvider = value; }
        }

        public int Count
        {
            get
            {
                return m_ModelsToButtons.Count;
            }
        }

        public ObservableCollection<ITabModel> ObservableTabs
        {
            get
            {
                return m_ObservableModels;
            }
        }

        public event EventHandler<TabHostViewModelEventArgs> TabAdded;
        void TabHostViewModel_TabAdded(object sender, TabHostViewModelEventArgs e)
        {
            this.SelectedItem = e.TabModel;
        }
        protected virtual void OnTabAdded(ITabModel tabModel, TabButton tabButton)
        {
            if (this.IsChatty && this.TabAdded != null) this.TabAdded(this, new TabHostViewModelEventArgs(tabModel, tabButton, HistoryEventFlags.NewDocument, true));            
        }
        public void AddTab(ITabModel tabModel)
        {
            this.AddTabAfter(null, tabModel);
        }
        /// <summary>
        /// Every menu item is tagged with its button, which lets the click handlers find the tab it
        /// belongs to.
        /// </summary>
        private void PopulateContextMenu(TabButton button)
        {
            ContextMenu contextMenu = new ContextMenu();

            MenuItem close = new MenuItem { Header = new TextBlock(new Run(StringResources.CloseThisTab)), Tag = button };
            close.Click += new RoutedEventHandler(ContextMenuClose_Click);
            contextMenu.Items.Add(close);

            MenuItem closeAllButThis = new MenuItem { Header = new TextBlock(new Run(StringResources.CloseAllButThisTab)), Tag = button };
            closeAllButThis.Click += new RoutedEventHandler(ContextMenuCloseAllButThis_Click);
            contextMenu.Items.Add(closeAllButThis);

            MenuItem closeAll = new MenuItem { Header = new TextBlock(new Run(StringResources.CloseAllTabs)), Tag = button};
            closeAll.Click += new RoutedEventHandler(ContextMenuCloseAll_Click);
            contextMenu.Items.Add(closeAll);

            button.ContextMenu = contextMenu;
        }

        /// <summary>
        /// This also runs when a tab is reused for another model, so the text, image, tooltip and a
        /// new context menu all follow the new model.
        /// </summary>
        void SetupTabButtonProperties(TabButton button, ITabModel source)
        {
            button.Image = source.Image == null ? null : source.Image;
            button.Text = source.HeaderDisplayString;
            if (this.ToolTipProvider != null)
            {
                button.ToolTip = this.ToolTipProvider.GetToolTipFor(source);
            }

            PopulateContextMenu(button);
        }
        public void Clear()
        {
            // Iterates over a copy of the keys, because RemoveTab removes entries from this
            // dictionary and changing it during enumeration would throw.
            foreach (ITabModel source in new List<ITabModel>(this.m_ModelsToButtons.Keys))
            {
                this.RemoveTab(source, true);
            }
        }
        void ContextMenuCloseAll_Click(object sender, RoutedEventArgs e)
        {
            this.Clear();
        }
        void ContextMenuCloseAllButThis_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            if (menuItem != null)
            {
                TabButton button = menuItem.Tag as TabButton;
                if (button != null)
                {
                    ITabModel thisModel;
                    // If the button is no longer mapped, thisModel stays null, it matches no
                    // model, and so every tab is closed.
                    m_ButtonsToModels.TryGetValue(button, out thisModel);
                    foreach (ITabModel otherModel in new List<ITabModel>(m_ModelsToButtons.Keys))
                    {
                        if (thisModel != otherModel) this.RemoveTab(otherModel, true);
                    }
                }
            }
        }

        void ContextMenuClose_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            if (menuItem != null)
            {
                TabButton button = menuItem.Tag as TabButton;
                if (button != null)
                {
                    ITabModel model;
                    m_ButtonsToModels.TryGetValue(button, out model);
                    // An unmapped button gives a null model, and RemoveTab then does nothing and
                    // returns false.
                    this.RemoveTab(model, true);
                }
            }
        }

        public void AddTabAfter(ITabModel existingTab, ITabModel newTab)
        {
            // A null model, or one that already has a tab, is ignored; a model never gets two
            // buttons.
            if (newTab != null && !m_ModelsToButtons.ContainsKey(newTab))
            {
                TabButton button = new TabButton();
                SetupTabButtonProperties(button, newTab);
                button.IsSelectedTabChanged += new RoutedPropertyChangedEventHandler<bool>(TabButton_IsSelectedTabChanged);
                button.CloseClicked += new RoutedEventHandler(TabButton_CloseClicked);
                button.CloseAnimationCompleted += new RoutedEventHandler(TabButton_CloseAnimationCompleted);
                m_ModelsToButtons[newTab] = button;
                m_ObservableModels.Add(newTab);
                m_ButtonsToModels[button] = newTab;
                // Each button starts its own history with the new model as the current entry.
                m_TabHistories[button] = new SimpleHistory<ITabModel> { CurrentItem = newTab };

                // figure out where in the layout panel we're supposed to insert the new button
                TabButton existingTabButton = null;
                int position = -1;
                if (existingTab != null) m_ModelsToButtons.TryGetValue(existingTab, out existingTabButton);

                if (existingTabButton != null)
                {
                    // The panel index is looked up separately from the m_Buttons index because
                    // buttons still animating closed remain in the panel. For example, with panel
                    // children A, B, C, adding after B gives 1 + 1 = 2, so the new button lands
                    // between B and C; adding after C gives 3, which equals Count, so the button
                    // is appended.
                    position = m_LayoutPanel == null ? m_Buttons.IndexOf(existingTabButton) : m_LayoutPanel.Children.IndexOf(existingTabButton);
                    if (position >= 0) position++;
                }

                if (m_LayoutPanel != null)
                {
                    if (position >= 0 && position < m_LayoutPanel.Children.Count) m_LayoutPanel.Children.Insert(position, button);
                    else m_LayoutPanel.Children.Add(button);
                    m_LayoutPanel.UpdateLayout();
                }

                // The m_Buttons position is computed from m_Buttons itself. Without a layout
                // panel, the button always goes to the end of m_Buttons.
                if (existingTabButton != null)
                {
                    position = m_Buttons.IndexOf(existingTabButton);
                    if (position >= 0) position++;
                }
                if (m_LayoutPanel != null && position >= 0 && position < m_LayoutPanel.Children.Count) m_Buttons.Insert(position, button);
                else m_Buttons.Add(button);

                RegisterPendingUpdateToFire();

                // Raises TabAdded with NewDocument, and the constructor's handler then selects the
                // new tab; while quiet, the tab is added but the selection does not change.
                OnTabAdded(newTab, button);
            }
        }

        public void AddTabAfterCurrent(ITabModel newTab)
        {
            this.AddTabAfter(this.SelectedItem, newTab);
        }



        /// <summary>
        /// One history per live button, keyed the same way as m_ButtonsToModels and removed
        /// together with it.
        /// </summary>
        private readonly IDictionary<TabButton, IHistory<ITabModel>> m_TabHistories = new Dictionary<TabButton, IHistory<ITabModel>>();


        /// <summary>
        /// Replaces the selected tab's model with newDocument while keeping the same button. A
        /// document that is already open in some tab is left alone: the call neither switches to
        /// that tab nor changes the selection.
        /// </summary>
        private void OpenInCurrentTab(ITabModel newDocument, HistoryEventFlags flags, bool updateHistory)
        {
            if (newDocument != null && !m_ModelsToButtons.ContainsKey(newDocument))
            {
                ITabModel oldModel = this.SelectedItem;
                if (oldModel == newDocument) return;

                TabButton button = null;
                if (oldModel != null) m_ModelsToButtons.TryGetValue(oldModel, out button);

                if (button != null && m_ModelsToButtons.Count > 0)
                {
                    // remove the old model
                    SetupTabButtonProperties(button, newDocument);
                    m_ModelsToButtons.Remove(oldModel);
                    m_ModelsToButtons[newDocument] = button;
                    m_ButtonsToModels[button] = newDocument;
                    // The new model is appended, so ObservableTabs can differ in order from
                    // OrderedTabs after a reuse.
                    m_ObservableModels.Remove(oldModel);
                    m_ObservableModels.Add(newDocument);

                    // Back and Forward pass false here because their history has already moved to
                    // this entry; recording it again would change the history.
                    if (updateHistory)
                    {
                        IHistory<ITabModel> history = m_TabHistories[button];
                        history.CurrentItem = newDocument;
                    }

                    this.SetSelectedItemInternal(newDocument, flags);
                }
                else
                {
                    // With no selected tab to reuse, the model is added as a new tab, and the
                    // flags passed in are not used.
                    this.AddTab(newDocument);
                }
            }
        }

        public void OpenInCurrentTab(ITabModel newDocument)
        {
            this.OpenInCurrentTab(newDocument, HistoryEventFlags.None, true);
        }

        /// <summary>
        /// Fires after RunCloseAnimation; only at this point does the button leave the panel, long
        /// after it has left m_Buttons.
        /// </summary>
        void TabButton_CloseAnimationCompleted(object sender, RoutedEventArgs e)
        {
            TabButton button = sender as TabButton;
            if (button != null)
            {
                if (m_LayoutPanel != null) m_LayoutPanel.Children.Remove(sender as TabButton);
                button.CloseAnimationCompleted -= new RoutedEventHandler(TabButton_CloseAnimationCompleted);
            }
        }

        void TabButton_CloseClicked(object sender, RoutedEventArgs e)
        {
            CloseButton(e.Source as TabButton);
            e.Handled = true;
        }

        /// <summary>
        /// Selecting one button clears the selection on all the others. Each of those clears raises
        /// this event again with the button unselected, and such events are marked handled and
        /// ignored.
        /// </summary>
        void TabButton_IsSelectedTabChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {   
            TabButton button = e.Source as TabButton;

            if (button != null && button.IsSelectedTab)
            {
                foreach (TabButton other in m_Buttons)
                {
                    if (other != button && other.IsSelectedTab) other.IsSelectedTab = false;
                }
            }
            else
            {
                e.Handled = true;
                return;
            }

            ITabModel source;
            m_ButtonsToModels.TryGetValue(button, out source);
            // If the button is no longer mapped, source is null and the selection is cleared.
            this.SetSelectedItemInternal(source, HistoryEventFlags.ReturnToExistingTab);
            e.Handled = true;
        }

        public event EventHandler<TabHostViewModelEventArgs> SelectedItemChanged;
        protected virtual void OnSelectedItemChanged(ITabModel tabModel, TabButton tabButton, HistoryEventFlags flags)
        {
            // Unlike the tab events, this event is raised even while IsChatty is false.
            if (this.SelectedItemChanged != null) this.SelectedItemChanged(this, new TabHostViewModelEventArgs(tabModel, tabButton, flags, true));
        }        

        private ITabModel m_SelectedItem;
        /// <summary>
        /// m_SelectedItem is assigned before the button is marked selected. Marking it raises
        /// IsSelectedTabChanged, which calls back here with the same value and stops at the
        /// equality check instead of recursing. The back/forward availability is reported as
        /// changed because it comes from the newly selected tab's own history.
        /// </summary>
        internal void SetSelectedItemInternal(ITabModel value, HistoryEventFlags flags)
        {
            if (m_SelectedItem != value)
            {
                m_SelectedItem = value;

                TabButton selectedButton = this.SelectedButton;
                if (selectedButton != null && !selectedButton.IsSelectedTab) selectedButton.IsSelectedTab = true;

                this.OnSelectedItemChanged(m_SelectedItem, selectedButton, flags);
                this.OnCanGoBackChanged();
                this.OnCanGoForwardChanged();
                this.OnCurrentItemChanged(value, flags);
            }
        }
        public ITabModel SelectedItem
        {
            get
            {
                return m_SelectedItem;
            }
            set
            {
                this.SetSelectedItemInternal(value, HistoryEventFlags.None);
            }
        }

        /// <summary>
        /// Null when nothing is selected or when the selected model has no tab.
        /// </summary>
        public TabButton SelectedButton
        {
            get
            {
                TabButton result = null;
                if (m_SelectedItem != null) m_ModelsToButtons.TryGetValue(m_SelectedItem, out result);
                return result;
            }
        }

        public event EventHandler<TabHostViewModelEventArgs> TabRemoved;
        /// <summary>
        /// While IsChatty is false, the event is not raised, but the local handler still runs so
        /// the close animation is not skipped.
        /// </summary>
        protected virtual void OnTabRemoved(ITabModel tabModel, TabButton tabButton, bool directUserAction)
        {           
            TabHostViewModelEventArgs args = new TabHostViewModelEventArgs(tabModel, tabButton, HistoryEventFlags.None, directUserAction);
            if (this.IsChatty && this.TabRemoved != null) this.TabRemoved(this, args);
            else if (!this.IsChatty) this.TabHostViewModel_TabRemoved(this, args);
        }
        /// <summary>
        /// Needs a layout panel; with none, the button simply disappears and is never animated or
        /// explicitly unhooked.
        /// </summary>
        void TabHostViewModel_TabRemoved(object sender, TabHostViewModelEventArgs e)
        {
            

            if (m_LayoutPanel != null)
            {                
                TabButton button = e.TabButton;
                if (button != null)
                {
                    button.IsSelectedTabChanged -= new RoutedPropertyChangedEventHandler<bool>(TabButton_IsSelectedTabChanged);
                    button.CloseClicked -= new RoutedEventHandler(TabButton_CloseClicked);
                    // The argument is true only for removals the user did not trigger directly,
                    // such as those from Validate.
                    button.RunCloseAnimation(!e.DirectUserAction);
                }
            }            
        }

        /// <summary>
        /// Returns true only if the model had a tab. All the maps are cleared before a new
        /// selection is chosen, so the removed tab's history is gone when CanGoBack and
        /// CanGoForward are queried.
        /// </summary>
        public bool RemoveTab(ITabModel tabModel, bool userInitiatedDirectly)
        {
            bool result = false;
            if (tabModel != null)
            {
                TabButton button;
                m_ModelsToButtons.TryGetValue(tabModel, out button);
                if (button != null)
                {
                    ITabModel oldSelectedItem = m_SelectedItem;
                    result = true;
                    // The index is captured before removal, so it names the slot the right-hand
                    // neighbour slides into.
                    int i = m_Buttons.IndexOf(button);

                    // actually remove the models
                    m_Buttons.Remove(button);
                    m_ModelsToButtons.Remove(tabModel);
                    m_ObservableModels.Remove(tabModel);
                    m_ButtonsToModels.Remove(button);
                    m_TabHistories.Remove(button);


                    // figure out the new tab
                    if (oldSelectedItem == tabModel)
                    {
                        // For buttons A, B, C: removing the selected B at index 1 leaves A, C, and
                        // since 1 < 2, C is selected. Removing the selected C at index 2 leaves A,
                        // B, and since 2 is not < 2, m_Buttons[1], which is B, is selected.
                        if (m_Buttons.Count == 0) this.SelectedItem = null;
                        else if (i < m_Buttons.Count) this.SelectedItem = m_ButtonsToModels[m_Buttons[i]];
                        else this.SelectedItem = m_ButtonsToModels[m_Buttons[i == 0 ? 0 : i - 1]];
                    }

                    RegisterPendingUpdateToFire();

                    OnTabRemoved(tabModel, button, userInitiatedDirectly);
                }
            }            

            return result;
        }

        public bool RemoveTab(ITabModel tabModel)
        {
            return this.RemoveTab(tabModel, true);
        }

        void CloseButton(TabButton tabButton)
        {
            if (tabButton != null)
            {
                ITabModel tabModel;
                m_ButtonsToModels.TryGetValue(tabButton, out tabModel);
                if (tabModel != null) this.RemoveTab(tabModel);
            }
        }

        public void CloseCurrentTab()
        {
            this.RemoveTab(this.SelectedItem, true);
        }

        /// <summary>
        /// Walks from the last button to the first and returns the rightmost button that lies
        /// wholly left of horizontalOffset. For example, with buttons 100 wide at x 0, 100 and 200
        /// and an offset of 150, only the first button (0 + 100 &lt;= 150) qualifies, so it is
        /// returned.
        /// </summary>
        public TabButton GetLeftScrollTabButton(double horizontalOffset)
        {
            for (int i = m_Buttons.Count - 1; i >= 0; i--)
            {
                TabButton result = m_Buttons[i];
                if (result != null)
                {
                    double x = VisualTreeHelper.GetOffset(result).X;
                    
                    if (x + result.ActualWidth <= horizontalOffset)
                    {
                        return result;
                    }
                    // When no button is fully hidden, the first button is still returned if it is
                    // partly cut off, for example with an offset of 50 and x = 0. Otherwise the
                    // result is null.
                    if (i == 0)
                    {
                        if (x < horizontalOffset)
                        {
                            return result;
                        }
                        break;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Returns the leftmost button that starts at or beyond the right edge of the visible area.
        /// Failing that, it returns the last button if it overhangs the edge: with an offset of 0,
        /// a visible width of 250 and a last button at x 200 and 100 wide, 300 &gt; 250, so that
        /// button is returned.
        /// </summary>
        public TabButton GetRightScrollTabButton(double horizontalOffset, double visibleWidth)
        {
            int maxIndex = m_Buttons.Count;
            for (int i = 0; i < maxIndex; i++)
            {
                TabButton result = m_Buttons[i];
                if (result != null)
                {
                    double x = VisualTreeHelper.GetOffset(result).X;

                    if (x >= horizontalOffset + visibleWidth)
                    {
                        return result;
                    }
                    if (i == m_Buttons.Count - 1)
                    {
                        if (x + result.ActualWidth > horizontalOffset + visibleWidth)
                        {
                            return result;
                        }
                        break;
                    }
                }
            }
            return null;
        }
        
        /// <summary>
        /// A new list in on-screen order, built each time, so callers may close tabs while
        /// iterating it.
        /// </summary>
        public IEnumerable<ITabModel> OrderedTabs
        {
            get
            {
                IList<ITabModel> result = new List<ITabModel>();

                foreach (TabButton button in m_Buttons)
                {
                    ITabModel model;
                    m_ButtonsToModels.TryGetValue(button, out model);
                    if (model != null) result.Add(model);
                }

                return result;
            }
        }

        #region IHistory

        /// <summary>
        /// Uses the indexer, relying on every live button having an entry in m_TabHistories.
        /// </summary>
        IHistory<ITabModel> GetCurrentHistory()
        {
            TabButton button = this.SelectedButton;
            if (button != null) return m_TabHistories[button];
            return null;
        }

        public override bool CanGoBack
        {
            get 
            {
                IHistory<ITabModel> history = this.GetCurrentHistory();
                if (history != null) return history.CanGoBack;
                return false;
            }
        }

        public override bool CanGoForward
        {
            get 
            {
                IHistory<ITabModel> history = this.GetCurrentHistory();
                if (history != null) return history.CanGoForward;
                return false;
            }
        }

        /// <summary>
        /// Steps the selected tab's history and shows the result in that same tab. If that entry is
        /// already open in another tab, OpenInCurrentTab ignores it and the selection stays as it
        /// was.
        /// </summary>
        public override ITabModel Back()
        {
            IHistory<ITabModel> history = this.GetCurrentHistory();
            if (history != null) this.OpenInCurrentTab(history.Back(), HistoryEventFlags.Back, false);
            return this.SelectedItem;
        }

        public override ITabModel Forward()
        {
            IHistory<ITabModel> history = this.GetCurrentHistory();
            if (history != null) this.OpenInCurrentTab(history.Forward(), HistoryEventFlags.Forward, false);
            return this.SelectedItem;
        }

        public override ITabModel CurrentItem
        {
            get
            {
                return this.SelectedItem;
            }
            set
            {
                this.SelectedItem = value;
            }
        }

        /// <summary>
        /// Checks every tab's history and closes each tab whose history fails the validator, as a
        /// removal the user did not trigger directly. The keys are copied because RemoveTab removes
        /// entries from m_TabHistories.
        /// </summary>
        public override bool Validate(Predicate<ITabModel> validator)
        {
            foreach (TabButton button in new List<TabButton>(m_TabHistories.Keys))
            {
                
                IHistory<ITabModel> history = m_TabHistories[button];
                // When called from a thread other than the button's own, the removal is run on the
                // button's dispatcher with a synchronous Invoke at Render priority.
                if (!history.Validate(validator)) if (button.Dispatcher == System.Windows.Threading.Dispatcher.CurrentDispatcher) this.RemoveTab(m_ButtonsToModels[button], false); else button.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, (System.Threading.ThreadStart)delegate { this.RemoveTab(m_ButtonsToModels[button], false); });
            }       
            return true;
        }

        /// <summary>
        /// With justChecking set, the same search answers CanMoveToNextTab without changing the
        /// selection. The search steps right, skipping any button that has no model, and fails when
        /// the selected tab is the last one or no tab is selected.
        /// </summary>
        bool MoveToNextTab(bool justChecking)
        {
            TabButton button = this.SelectedButton;
            if (button != null)
            {
                int i = m_Buttons.IndexOf(button);
                if (i < m_Buttons.Count - 1)
                {
                    ITabModel tabModel = null;
                    while (tabModel == null && i < m_Buttons.Count - 1)
                    {
                        i++;
                        TabButton newButton = m_Buttons[i];
                        m_ButtonsToModels.TryGetValue(newButton, out tabModel);
                    }
                    if (tabModel != null)
                    {
                        if (!justChecking) this.SelectedItem = tabModel;
                        return true;
                    }
                }
            }
            return false;
        }

        public void MoveToNextTab()
        {
            this.MoveToNextTab(false);
        }

        public bool CanMoveToNextTab
        {
            get { return this.MoveToNextTab(true); }
        }

        /// <summary>
        /// This mirrors MoveToNextTab, stepping left, and fails at the first tab.
        /// </summary>
        bool MoveToPreviousTab(bool justChecking)
        {
            TabButton button = this.SelectedButton;
            if (button != null)
            {
                int i = m_Buttons.IndexOf(button);
                if (i > 0)
                {
                    ITabModel tabModel = null;
                    while (tabModel == null && i > 0)
                    {
                        i--;
                        TabButton newButton = m_Buttons[i];
                        m_ButtonsToModels.TryGetValue(newButton, out tabModel);
                    }
                    if (tabModel != null)
                    {
                        if (!justChecking) this.SelectedItem = tabModel;
                        return true;
                    }
                }
            }
            return false;
        }

        public void MoveToPreviousTab()
        {
            this.MoveToPreviousTab(false);
        }

        public bool CanMoveToPreviousTab
        {
            get { return this.MoveToPreviousTab(true); }
        }




        #endregion

    }
}
