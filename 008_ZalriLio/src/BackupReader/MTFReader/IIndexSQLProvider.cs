/*
 * Supplies index metadata as IDataReader results, keyed by object id and, where given, index id.
 */
using System.Data;

namespace ZalriLio.BackupReader.MTFReader
{
    internal interface IIndexSQLProvider
    {
        IDataReader GetKeysReader(uint objectID, ushort indexID);

        IDataReader GetIndexIDsReader(uint objectID);

        IDataReader GetColumnIDsReader(uint objectID);
        
        IDataReader GetRowsetIDsReader(uint objectID, ushort indexID);

        /// <summary>
        /// The numbered reader pairs take different arguments, so callers must choose them by
        /// signature.
        /// </summary>
        bool GetHasClusteredIndex(uint objectID);
		
		IDataReader GetIndexReader1(uint objectID, ushort indexID);
		IDataReader GetIndexReader2(uint objectID, ushort indexID);
        IDataReader GetFullKeysNonClusteredReader1(uint objectID, ushort indexID);
        IDataReader GetFullKeysNonClusteredReader2(uint objectID);
    }
}
