namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// The EXECUTE AS context of a module. User means the module's ExecuteAs user names it;
    /// Invalid marks a user named in scripts that the database does not hold.
    /// </summary>
    public enum ExecuteAs
    {
        Caller,
        Owner,
        Dbo,
        Guest,
        User,
        Invalid
    }
}
