namespace ZalriLio.Usage.Client.Providers
{
    /// <summary>
    /// Abstracts environment variable reads; callers must handle a null result.
    /// </summary>
    internal interface IEnvironmentVariableReader
    {
        /// <summary>
        /// Retrieves the value of an environment variable with the specified name.
        /// Returns null if the variable doesn't exist.
        /// </summary>
        string GetValue(string variableName);
    }
}
