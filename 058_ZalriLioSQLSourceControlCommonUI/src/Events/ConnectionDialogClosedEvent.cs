namespace ZalriLio.SQLSourceControl.CommonUI.Events
{
    /// <summary>
    /// Sent when the studio's connection dialog has closed (written from the callers); carries no
    /// data, the message type itself is the signal.
    /// </summary>
    internal class ConnectionDialogClosedEvent
    {
    }
}
