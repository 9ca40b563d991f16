using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid.RightClickContextMenu;

internal interface IContextMenu
{
    /// <summary>
    /// Determines what the Context Menu should display
    /// </summary>
    /// <param name="highlightedDiffs">Currently highlighted items. Other drop down items act on this</param>
    /// <param name="item">Item to get state of</param>
    /// <returns>item menu state</returns>
    MenuItemState GetState(IList<IDifference> highlightedDiffs, ContextMenuItem item);
}

/// <summary>
/// Hidden sets the menu item's Visible property to false.
/// </summary>
public enum MenuItemState
{
    Enabled,
    Disabled,

    /// <summary>
    /// Hides the <see href="http://msdn.microsoft.com/en-gb/library/system.windows.forms.toolstripitem.visible.aspx"/>.
    /// </summary>
    Hidden
}
