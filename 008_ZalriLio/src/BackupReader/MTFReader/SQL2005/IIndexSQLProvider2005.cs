/*
 * Index metadata readers keyed by object id or rowset id. Only the second full-keys reader takes a
 * rowset id.
 */
using System.Data;

namespace ZalriLio.BackupReader.MTFReader.SQL2005
{
    internal interface IIndexSQLProvider2005
    {
		IDataReader GetFullKeysForClusteredReader1(uint objectID);
		IDataReader GetFullKeysForClusteredReader2(ulong rowsetID);
        IDataReader GetBaseMaxOrdKeyReader(ulong rowsetID);

	    IDataReader GetRowsetColumnsMap(ulong rowsetID);
	    IDataReader GetColumnsForIndexReader(ulong rowsetID);
	}
}
