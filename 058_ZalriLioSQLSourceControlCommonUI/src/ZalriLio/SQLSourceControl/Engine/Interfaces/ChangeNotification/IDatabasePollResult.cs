namespace ZalriLio.SQLSourceControl.Engine.Interfaces.ChangeNotification
{
    /// <summary>
    /// What one poll of a database found changed, handed to the state service (written from the
    /// callers: no caller in the tree reads a member yet).
    /// </summary>
    public interface IDatabasePollResult
    {
    }
}
