namespace ZalriLio.Usage.Client.Providers
{
    /// <summary>
    /// A provider of cached organisation tokens stored on the local machine.
    /// </summary>
    internal interface ICachedOrganizationTokenProvider
    {
        /// <summary>
        /// Returns the organisation token from the cache, depending on availability.
        /// </summary>
        /// <returns>A cached organisation token, if it exists, otherwise null.</returns>
        string GetCachedOrganizationToken();

        /// <summary>
        /// Stores an organisation token for future use.
        /// </summary>
        /// <param name="organizationToken">the organisation token to store for future use.</param>
        void PersistOrganizationToken(string organizationToken);
    }
}
