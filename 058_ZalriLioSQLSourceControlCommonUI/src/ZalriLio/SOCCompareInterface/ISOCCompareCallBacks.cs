namespace ZalriLio.SOCCompareInterface
{
    /// <summary>
    /// What the comparison tool answers for the add-in: credentials for a source-control server.
    /// </summary>
    public interface ISOCCompareCallBacks
    {
        /// <summary>
        /// False when the user gives no credentials for target.
        /// </summary>
        bool TryGetAuthentication(string target, string initialUsername, out string username, out string password);
    }
}
