namespace ZalriLio.SQLSourceControl.Engine.Interfaces.ChangeNotification
{
    /// <summary>
    /// The engine options as database polling receives them (EngineOptions is bound to this with
    /// its other option interfaces); nothing is read through it yet.
    /// </summary>
    public interface IDatabasePollingOptions
    {
    }
}
