namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// Produces the SQL definition script of a candidate object.
    /// </summary>
    public interface IObjectScripter
    {
        /// <summary>
        /// Gets the script for a given object.
        /// </summary>
        /// <param name="obj">The object to get the script for.</param>
        /// <returns>The script of <paramref name="obj"/>.</returns>
        string GetSqlScript(ICandidate obj);
    }
}
