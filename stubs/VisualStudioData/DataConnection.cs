// Stands in for Microsoft.VisualStudio.Data.DataConnection and DataConnectionSupport of the IDE's
// data-tools assembly: a data connection of the IDE with its protected connection string and the
// provider's own connection object. Only the members the add-in reads; the IDE (here a host) makes them.
namespace Microsoft.VisualStudio.Data
{
    public class DataConnection
    {
        public DataConnection(string encryptedConnectionString, DataConnectionSupport connectionSupport)
        {
            EncryptedConnectionString = encryptedConnectionString;
            ConnectionSupport = connectionSupport;
        }

        public string EncryptedConnectionString { get; }

        public DataConnectionSupport ConnectionSupport { get; }
    }

    public class DataConnectionSupport
    {
        public DataConnectionSupport(object providerObject)
        {
            ProviderObject = providerObject;
        }

        public virtual object ProviderObject { get; }
    }
}
