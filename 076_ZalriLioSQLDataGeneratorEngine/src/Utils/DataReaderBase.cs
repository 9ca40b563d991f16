/*
 * Gives data readers defaults for a single result set, so subclasses only need to implement Read.
 * Close, Dispose() and the finalizer all end in Dispose(bool), which sets the flag that IsClosed
 * reports.
 */
using System.Data;

namespace ZalriLio.SQLDataGenerator.Engine.Utils
{
	internal abstract class DataReaderBase : DataRecordBase, IDataReader
		{
			private bool m_Disposed;

			public abstract bool Read();

			public virtual void Close()
				{
					Dispose();
				}

			public virtual DataTable GetSchemaTable()
				{
					return null;
				}

			public virtual bool NextResult()
				{
					return false;
				}

			public virtual int Depth
				{
					get { return 0; }
				}

			public virtual bool IsClosed
				{
					get { return m_Disposed; }
				}

			public virtual int RecordsAffected
				{
					// -1 tells callers that no rows were changed, which is the usual value for a
					// SELECT.
					get { return ( -1 ); }
				}

			public void Dispose()
				{
					Dispose( true );
				}

			protected virtual void Dispose( bool disposing )
				{
					m_Disposed = true;
				}

			~DataReaderBase()
				{
					Dispose( false );
				}
		}
}
