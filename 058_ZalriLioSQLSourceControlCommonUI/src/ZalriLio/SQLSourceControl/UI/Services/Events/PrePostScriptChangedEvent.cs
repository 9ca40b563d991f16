namespace ZalriLio.SQLSourceControl.UI.Services.Events
{
    /// <summary>
    /// Sent when a pre- or post-deployment script is saved; carries no data (written from the callers:
    /// the scripts' view controller sends it, the change lists refresh on it).
    /// </summary>
    public class PrePostScriptChangedEvent
    {
    }
}
