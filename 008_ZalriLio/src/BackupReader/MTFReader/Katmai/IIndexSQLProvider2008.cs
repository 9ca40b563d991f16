/*
 * Declares what an implementer must supply: data readers keyed by a rowset or object id, a reader
 * for default type information, and GetHobtColumn, which turns a reader row into a SysHobtColumn.
 */
using System.Data;

namespace ZalriLio.BackupReader.MTFReader.Katmai
{
	internal interface IIndexSQLProvider2008
	{
		IDataReader DefaultTypeInformationReader();
		SysHobtColumn GetHobtColumn(IDataReader reader, TypeInformation[] defaultTypeInformation);
		IDataReader GetBaseMaxOrdKeyReader(ulong rowsetID);
		IDataReader GetColumnsForIndexReader(ulong rowsetID);
		IDataReader GetFullKeysForClusteredReader1(uint objectID);
		IDataReader GetRowsetColumnsReader(ulong rowsetID);
	}
}
