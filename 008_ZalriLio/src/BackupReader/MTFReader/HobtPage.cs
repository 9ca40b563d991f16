/*
 * Defines the contract for a page type that lists its clustered leaf pages and looks up an index
 * key among its rows.
 */
using System.Collections.Generic;
using ZalriLio.LogRescue.Engine.DBInternals;
namespace ZalriLio.BackupReader.MTFReader
{
	internal abstract class HobtPage : Page

	{
	    public abstract IEnumerable<PageAndFileID> GetClusteredLeafPages();
        public abstract HobtRow FindIndexKey(IndexKey key, HobtSchema hobtSchema,
                    TableSchema tableSchema, IndexPageCache cache);
	}
}
