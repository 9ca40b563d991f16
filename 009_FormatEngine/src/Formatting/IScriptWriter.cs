namespace Format.Engine.Formatting
{
    /// <summary>
    /// Defines the target for text output when constructing a formatted script. 
    /// </summary>
    /// <remarks>Tokens are conceptually a slightly higher level of detail than individual characters -
    /// things like semicolons, colons, select, IF, DELETE etc </remarks>
    public interface IScriptWriter
    {
        /// <summary>
        /// Add another token to the emerging formatted script.
        /// </summary>
        /// <param name="tokenText">The text of the token</param>
        /// <param name="tokenOffsetInOriginalScript">The position of the token in the original script (i.e. before formatting), as a number of
        /// characters from the start of the source.</param>
        void Append(string tokenText, int tokenOffsetInOriginalScript);
    }
}
