/// <summary>
/// Immutable pairing of a display title with an opaque command object, which SyncWizardNavPanel
/// shows and hands to its selection subscribers.
/// </summary>
internal class BackupActionItem
{
    private readonly string title;
    private readonly object command;

    internal BackupActionItem(string title, object command)
    {
        this.title = title;
        this.command = command;
    }

    internal string Title
    {
        get { return title; }
    }

    internal object Command
    {
        get { return command; }
    }
}
