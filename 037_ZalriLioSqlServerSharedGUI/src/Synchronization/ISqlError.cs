/*
 * Describes a SQL error by its number and its message text.
 */
namespace ZalriLio.SqlServer.SharedGUI.Synchronization
{
    internal interface ISqlError
    {
        int Number { get; }
        string Message { get; }
    }
}
