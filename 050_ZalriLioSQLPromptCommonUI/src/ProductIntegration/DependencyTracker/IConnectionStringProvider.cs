/*
 * Produces a connection string for a given database object.
 */
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SQLPrompt.CommonUI.ProductIntegration.DependencyTracker {
    internal interface IConnectionStringProvider {
        string GetConnectionString(IDbObject dbObject);
    }
}
