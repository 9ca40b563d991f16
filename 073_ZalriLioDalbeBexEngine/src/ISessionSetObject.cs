namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// An object whose definition depends on the session's ANSI_NULLS and QUOTED_IDENTIFIER
    /// settings when it is created (views, procedures, functions, triggers).
    /// </summary>
    public interface ISessionSetObject : IDatabaseObject
    {
        bool AnsiNullsOn { get; set; }

        bool QuotedIdentifierOn { get; set; }
    }
}
