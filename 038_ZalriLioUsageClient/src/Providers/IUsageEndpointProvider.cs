namespace ZalriLio.Usage.Client.Providers
{
    /// <summary>
    /// A provider of the endpoint for the usage tracking web service.
    /// </summary>
    internal interface IUsageEndpointProvider
    {
        /// <summary>
        /// Returns the usage tracking web service endpoint.
        /// </summary>
        /// <returns>The web endpoint for the usage tracking web service.</returns>
        Endpoints GetEndpoints();
    }
}
