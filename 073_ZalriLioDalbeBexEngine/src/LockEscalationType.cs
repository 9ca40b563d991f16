namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A table's LOCK_ESCALATION setting, with the values of sys.tables.lock_escalation.
    /// </summary>
    public enum LockEscalationType : byte
    {
        Table = 0,
        Disable = 1,
        Auto = 2
    }
}
