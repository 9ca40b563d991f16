/*
 * Immutable record that pairs a T-SQL object with a batch index and a batch type; all three are
 * fixed by the constructor and exposed through getter-only properties.
 */
using System;
using ZalriLio.Shared.ComparisonInterfaces.TSql;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncToScript
{
	internal class BatchMetaData
	{
		private readonly ITSqlObject m_DBObject;
		private readonly long m_BatchIndex;
		private readonly BatchType m_Type;

		public BatchMetaData(ITSqlObject dbObject, long batchIndex, BatchType type)
		{
			m_DBObject = dbObject;
			m_BatchIndex = batchIndex;
			m_Type = type;
		}

		public ITSqlObject DBObject
		{
			get { return m_DBObject; }
		}

		public long BatchIndex
		{
			get { return m_BatchIndex; }
		}

		public BatchType Type
		{
			get { return m_Type; }
		}
	}
}
