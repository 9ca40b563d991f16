/*
 * Supplies index metadata for a live SQL Server database by giving the base index provider two
 * catalog query providers, generic and 2008-specific, on one connection, together with the page
 * and schema providers.
 */
using System.Data;
using ZalriLio.BackupReader;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader.LiveDB
{
    internal sealed class LiveIndexProvider2008 : MTFReader.SQL2008AndLater.IndexProvider
    {
        #region Internals

        internal LiveIndexProvider2008(IDbConnection conn, IPageProvider pageProvider, ISchemaProvider schemaProvider)
            : base(new LiveIndexSQLProvider(conn), new LiveIndexProviderSQL2008(conn), pageProvider, schemaProvider)
        {
            if (conn == null) throw new System.ArgumentNullException("conn");
        }

        #endregion
    }

}
