/*
 * Tab selection: raises TabStateChanged, selects, hides and reports the selected Tab, and sets or
 * clears a singleton tab.
 */
using System;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;

namespace ZalriLio.SQLSourceControl.CommonUI.Tabs;

public interface ITabSelector
{
    event EventHandler<TabStateChangedEventArgs> TabStateChanged;

    void SelectTab(Tab tab);
    Tab GetCurrentlySelectedTab();
    void HideTab(Tab tab);
    void SetSingletonTab(Tab tab);
    void ClearSingletonTab();
}
