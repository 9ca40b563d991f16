namespace ZalriLio.SQLSourceControl.UI.Services.Events
{
    /// <summary>
    /// Sent when the database the studio's selection points at changes; listeners read the current
    /// database again.
    /// </summary>
    public class DatabaseContextChangedEvent
    {
    }
}
