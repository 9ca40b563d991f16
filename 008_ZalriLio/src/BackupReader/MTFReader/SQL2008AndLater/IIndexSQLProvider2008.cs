/*
 * Index metadata readers by object or rowset id. GetHobtColumn builds a column from the reader's
 * current row and the default type information.
 */
using System.Data;
using ZalriLio.BackupReader.MTFReader.SQL2005;

namespace ZalriLio.BackupReader.MTFReader.SQL2008AndLater
{
    internal interface IIndexSQLProvider2008
    {
        IDataReader GetFullKeysForClusteredReader1(uint objectID);
        IDataReader GetBaseMaxOrdKeyReader(ulong rowsetID);
        IDataReader DefaultTypeInformationReader();
        IDataReader GetRowsetColumnsReader(ulong rowsetID);
        IDataReader GetColumnsForIndexReader(ulong rowsetID);

        SysHobtColumn GetHobtColumn(IDataReader reader, TypeInformation[] defaultTypeInformation);
    }
}
