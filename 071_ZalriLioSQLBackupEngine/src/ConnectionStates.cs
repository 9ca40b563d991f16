/*
 * Stages of a server connection, plus the delegate used when the stage changes.
 */
namespace ZalriLio.SQLBackup.Engine
{
    public enum ConnectionStates
    {
        NotConnected,
        PreConnecting,
        Connecting,
        Successful,
        Error
    }

    public delegate void ConnectionStateChangedEvent(object sender, ConnectionStateChangedEventArgs args);
}
