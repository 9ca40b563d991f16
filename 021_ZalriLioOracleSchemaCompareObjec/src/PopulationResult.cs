using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
	/// <summary>
	/// The result from populating databases with DatabasePopulator.Populate()
	/// </summary>
	public sealed class PopulationResult : IDisposable
	{
		private readonly ISchemaCompareDatabase m_Database1;
		private readonly ISchemaCompareDatabase m_Database2;

		/// <summary>
		/// Either database may be null; Dispose checks for that.
		/// </summary>
		internal PopulationResult(ISchemaCompareDatabase db1, ISchemaCompareDatabase db2)
		{
			m_Database1 = db1;
			m_Database2 = db2;
		}

		/// <summary>
		/// ISchemaCompareDatabase for database 1 (e.g. source)
		/// </summary>
		public ISchemaCompareDatabase Database1
		{
			get
			{
				return m_Database1;
			}
		}

		/// <summary>
		/// ISchemaCompareDatabase for database 2 (e.g. target)
		/// </summary>
		public ISchemaCompareDatabase Database2
		{
			get
			{
				return m_Database2;
			}
		}

		/// <summary>
		/// Clean up
		/// </summary>
		public void Dispose()
		{
			// Each database is cast to IDisposable, so one that does not implement it throws here.
			if (m_Database1 != null)
				((IDisposable)m_Database1).Dispose();
			if (m_Database2 != null)
				((IDisposable)m_Database2).Dispose();
		}
	}
}
