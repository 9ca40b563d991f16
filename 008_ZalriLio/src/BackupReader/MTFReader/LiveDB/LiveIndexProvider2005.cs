/*
 * Index provider for a live SQL Server 2005 database. It passes the base class a general live
 * index SQL provider and the 2005-specific query provider, both built on one connection, and
 * accepts only SqlServer2005.
 */
using System;
using System.Data.SqlClient;
using ZalriLio.BackupReader.MTFReader.SQL2005;
using ZalriLio.Shared.SQL.Server;

namespace ZalriLio.BackupReader.MTFReader.LiveDB
{
	internal sealed class LiveIndexProvider2005 : IndexProvider
	{
        internal LiveIndexProvider2005(SqlConnection conn, SQLVersion version, IPageProvider pageProvider, ISchemaProvider schemaProvider)
            : base(new LiveIndexSQLProvider(conn), new LiveIndexProviderSQL2005(conn), pageProvider, schemaProvider)
		{
			if (conn == null)
				throw new ArgumentNullException("conn");

			// Only SqlServer2005 passes; any lower or higher version throws.
			if ((int)version < (int)SQLVersion.SqlServer2005 || (int)version > (int)SQLVersion.SqlServer2005)
				throw new ArgumentException("The minimum version of SQL Server required for LiveDB Reading is SQL Server 2005");
		}

	}
}
