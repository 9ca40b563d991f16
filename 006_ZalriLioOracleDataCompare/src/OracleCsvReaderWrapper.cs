/*
 * Wraps a CSV-based reader in DbDataReaderWrapperBase, adding no behaviour of its own.
 */
using System.Data.Common;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.DataCompare.Settings;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using Devart.Data.Oracle;

namespace ZalriLio.Oracle.DataCompare
{
	class OracleCsvReaderWrapper : DbDataReaderWrapperBase
	{
		public OracleCsvReaderWrapper(DbDataReader wrapperReader) : base(wrapperReader)
		{
		}
	}
}
