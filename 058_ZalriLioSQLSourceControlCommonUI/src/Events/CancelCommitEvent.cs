namespace ZalriLio.SQLSourceControl.CommonUI.Events
{
    /// <summary>
    /// Carries no data: the user asked to cancel the running commit.
    /// </summary>
    internal sealed class CancelCommitEvent
    {
    }
}
