namespace ZalriLio.SQLSourceControl.CommonUI.Tabs;

/// <summary>
/// Disabled tabs stay visible, while Hidden tabs are not shown.
/// </summary>
public enum TabState
{
    Selected,
    Unselected,
    Disabled,
    Hidden,
    // The older tab header's name for Selected (TabbedContentControl switches content on it).
    Active = Selected,
    // The main pane's name for a tab that has just been selected (it clears its hint bubbles).
    Opened = Selected
}
