/*
 * Carries the tab list and the selected tab as event data; the persistence manager raises it after
 * saving and after loading, passing along the same references it was given.
 */
namespace Reflector.Application.UserInterface.CustomControls
{
    using Reflector.Application.UserInterface.CustomControls.ViewModel;
    using System;
    using System.Collections.Generic;

    internal class TabPersistenceManagerEvent : EventArgs
    {
        internal TabPersistenceManagerEvent(IEnumerable<ITabModel> tabs, ITabModel selectedTab)
        {
            Tabs = tabs;
            SelectedTab = selectedTab;
        }

        public IEnumerable<ITabModel> Tabs { get; private set; }
        public ITabModel SelectedTab { get; private set; }
    }
}
