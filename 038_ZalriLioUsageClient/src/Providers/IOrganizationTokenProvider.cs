namespace ZalriLio.Usage.Client.Providers
{
    /// <summary>
    /// A provider of organisation tokens.
    /// </summary>
    internal interface IOrganizationTokenProvider
    {
        /// <summary>
        /// Returns the organisation token for the specified serial number.
        /// </summary>
        /// <param name="serialNumber">The serial number to get the organisation token for.</param>
        /// <returns>An organisation token for the serial number.</returns>
        string GetOrganizationToken(string serialNumber);
    }
}
