using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls;

public interface IPaneControl
{
    Control AsControl { get; }

    /// <summary>
    /// Marks that the shown status of the control has changed, or
    /// that it has moved.
    /// </summary>
    void ShownOrHiddenOrMoved();

    /// <summary>
    /// Lets pane work stop early while the host is closing.
    /// </summary>
    bool ShuttingDown { get; }
}
