using System;
using System.Windows.Input;

namespace ZalriLio.Compare.CommonUI.Interfaces.SnapshotService
{
    /// <summary>Opens the create snapshot dialog, and says when it has closed.</summary>
    public interface ISnapshotDialogService
    {
        ICommand ShowCustomCreateSnapshotDialog { get; }

        event EventHandler CreateSnapshotDialogClosed;
    }
}
