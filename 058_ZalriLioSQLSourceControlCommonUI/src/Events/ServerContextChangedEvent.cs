namespace ZalriLio.SQLSourceControl.CommonUI.Events
{
    /// <summary>
    /// Sent when the object explorer selection moves to another server. Carries no data.
    /// </summary>
    internal class ServerContextChangedEvent
    {
    }
}
