using System;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms;

/// <summary>
/// Tells the add-in when the studio's connection dialog has closed (written from the callers: the
/// view controller handles first-run setup on it).
/// </summary>
public interface IConnectionDialogWatcher
{
    event EventHandler ConnectionDialogClosed;
}
