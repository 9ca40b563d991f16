/*
 * Turns an object's connection properties into a connection string for the dependency lookup.
 */
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SQLPrompt.CommonUI.ProductIntegration.DependencyTracker
{
    internal sealed class ConnectionStringProvider : IConnectionStringProvider
    {
        public string GetConnectionString(IDbObject dbObject)
        {
            var connectionProperties = dbObject.GetConnectionProperties();
            // Double quotes become single quotes because this string is later passed as one quoted
            // command-line argument.
            var returnedConnectionString = connectionProperties.ToConnectionString(15).Replace("\"", "'");
            return returnedConnectionString;
        }
    }
}
