namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// What SQL Server checks on a message of a message type. Stored as an integer in snapshots.
    /// </summary>
    public enum MessageTypeValidation
    {
        None,
        Empty,
        Xml
    }
}
