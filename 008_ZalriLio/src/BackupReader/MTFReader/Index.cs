/*
 * Abstract base for reading table rows through an index. It holds the partition root pages and the
 * table schema, and subclasses supply GetRows and whether the index is clustered.
 */
using System.Collections.Generic;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader
{
	internal abstract class Index
	{
		protected HobtPage[] m_Partitions;
		protected TableSchema m_TableSchema;
		protected HobtSchema m_HobtSchema;

		public abstract bool Clustered { get; }

		public Index(HobtPage[] partitionRoots, TableSchema tableSchema)
		{
			m_Partitions = partitionRoots;
			m_TableSchema = tableSchema;
			// Assumes the table has at least one hobt schema and uses only the first one.
			m_HobtSchema = tableSchema.HobtSchemas[0];
		}

		public abstract IEnumerable<IRow> GetRows(IEnumerable<string> columns, IPageProvider pageProvider, RowProviderBase rowProvider);
	}
}
