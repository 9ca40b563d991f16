namespace ZalriLio.SQLSourceControl.UI.Services.Models
{
    /// <summary>
    /// Messages sent through the event aggregator that carry no data (written from the callers:
    /// the tabbed content sends CloseMessage when its selected tab is left, the main pane
    /// SocGotFocus from its focus handler).
    /// </summary>
    public enum MessageType
    {
        CloseMessage,
        SocGotFocus
    }
}
