namespace ZalriLio.SQLSourceControl.CommonUI.Events
{
    /// <summary>
    /// Sent when another object explorer node is selected. Carries no data.
    /// </summary>
    internal class ObjectExplorerSelectionChangedEvent
    {
    }
}
