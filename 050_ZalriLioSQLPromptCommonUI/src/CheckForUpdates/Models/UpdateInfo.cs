namespace ZalriLio.SQLPrompt.CommonUI.CheckForUpdates.Models
{
    /// <summary>
    /// What the update pop-up is shown for, next to the update client's facade: whether the user
    /// asked for the check (the pop-up then reports "up to date" and errors too).
    /// </summary>
    public sealed class UpdateInfo
    {
        public UpdateInfo(bool requestedByUser)
        {
            RequestedByUser = requestedByUser;
        }

        public bool RequestedByUser { get; }
    }
}
