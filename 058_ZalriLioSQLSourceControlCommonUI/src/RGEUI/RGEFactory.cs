/*
 * Supplies database handles to the RGE interface. IsSOCEnabled always reports true, and
 * TryGetDatabaseHandle bundles its three arguments into a DatabaseId and hands it to
 * SocLinkedDatabaseForSip.
 */
using ZalriLio.RGESOCInterface;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using SmartAssembly.Attributes;

namespace ZalriLio.SQLSourceControl.CommonUI.RGEUI
{
    public sealed class RGEFactory : IRGEFactory
    {
        public bool IsSOCEnabled { get { return true; } }

        [DoNotCaptureVariables]
        public IRGEDatabaseHandle TryGetDatabaseHandle(string serverAndInstanceName, string connectionString, string databaseName)
        {
            // DatabaseId takes the connection string first, so the argument order differs from
            // this method's own parameters.
            var databaseId = new DatabaseId(connectionString, serverAndInstanceName, databaseName);
            return SocLinkedDatabaseForSip.TryGetDatabaseHandle(connectionString, databaseId);
        }
    }
}
