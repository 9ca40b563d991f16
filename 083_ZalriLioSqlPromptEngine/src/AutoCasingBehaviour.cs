namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// Specifies how the completer should correct the casing of an identifier.
    /// </summary>
    public enum AutoCasingBehaviour
    {
        /// <summary>
        /// The casing should not be automatically corrected; i.e. the completer should match 
        /// the identifier's casing to the candidate's name.
        /// </summary>
        None,
        /// <summary>
        /// The identifier should be converted to upper case.
        /// </summary>
        ForceUpperCase,
        /// <summary>
        /// The identifier should be converted to lower case.
        /// </summary>
        ForceLowerCase
    }
}
