using System;
using ZalriLio.Shared.ComparisonInterfaces.TSql;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncToFolder
{
	/// <summary>
	/// Metadata about a batch needed for formatting the text of the batch
	/// </summary>
	internal class BatchMetaData
	{
		/// <summary>
		/// The object, index and type are fixed at construction and never change afterwards.
		/// </summary>
		private readonly ITSqlObject m_DBObject;
		private readonly long m_BatchIndex;
		private readonly BatchType m_Type;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="dbObject">The database object associated with the batch</param>
		/// <param name="batchIndex">The index, used in the progressTracker</param>
		/// <param name="type">The type of script (will determine the display text of the object, e.g. "dbo.MyProcedure", or "dbo.Table and indexes"</param>
		public BatchMetaData(ITSqlObject dbObject, long batchIndex, BatchType type)
		{
			// No null check is made, so a null object is stored as given.
			m_DBObject = dbObject;
			m_BatchIndex = batchIndex;
			m_Type = type;
		}

		/// <summary>
		/// The database object associated with the batch
		/// </summary>
		public ITSqlObject DBObject
		{
			get
			{
				return m_DBObject;
			}
		}

		/// <summary>
		/// The batch index
		/// </summary>
		public long BatchIndex
		{
			get
			{
				return m_BatchIndex;
			}
		}

		/// <summary>
		/// The batch type
		/// </summary>
		public BatchType Type
		{
			get
			{
				return m_Type;
			}
		}
	}
}
