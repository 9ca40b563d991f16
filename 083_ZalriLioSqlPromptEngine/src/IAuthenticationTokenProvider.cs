namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// Supplies credentials for hibernation support in the database cache.
    /// </summary>
    public interface IAuthenticationTokenProvider
    {
        /// <summary>
        /// Gets some authentication tokens. Exactly what these tokens contain is implementation dependent.
        /// Supplying tokens is optional, but if they are not supplied then the Hibernate support will not work.
        /// </summary>
        object GetAuthenticationTokens(ConnectionProperties conn, object stateObject);
    }
}
