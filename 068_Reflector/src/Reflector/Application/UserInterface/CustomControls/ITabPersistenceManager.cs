/*
 * Saves and restores tab models with their selection; each operation has an -ing event and an -ed
 * event, and HasSavedTabs reports whether saved data exists.
 */
using System;
using System.Collections.Generic;

namespace Reflector.Application.UserInterface.CustomControls
{
    internal interface ITabPersistenceManager
    {
        bool HasSavedTabs { get; }

        event EventHandler SavingTabs;
        event EventHandler<TabPersistenceManagerEvent> SavedTabs;
        void SaveTabs(IEnumerable<ITabModel> tabs, ITabModel selected);

        event EventHandler LoadingTabs;
        event EventHandler<TabPersistenceManagerEvent> LoadedTabs;
        /// <summary>
        /// Passed by ref so the caller's collection and selection can be replaced.
        /// </summary>
        void LoadTabs(ref ICollection<ITabModel> tabs, ref ITabModel selected);
    }
}
