using System;
using System.Collections;

namespace ZalriLio.LogRescue.Engine
{
	/// <summary>
	/// Which log entries the results show: the operations, tables and users listed (an empty list
	/// allows all) and the date range.
	/// </summary>
	public class Filter
	{
		/// <summary>
		/// The operations a filter allows.
		/// </summary>
		public class OperationCollection
		{
			private readonly ArrayList m_Operations = new ArrayList();

			public int Count
			{
				get { return m_Operations.Count; }
			}

			public void Add(LogEntryExtract.SimpleOperation operation)
			{
				if (!m_Operations.Contains(operation))
				{
					m_Operations.Add(operation);
				}
			}

			public bool Contains(LogEntryExtract.SimpleOperation operation)
			{
				return m_Operations.Contains(operation);
			}

			public void RemoveAll()
			{
				m_Operations.Clear();
			}
		}

		private readonly OperationCollection m_Operations = new OperationCollection();
		private readonly ArrayList m_Tables = new ArrayList();
		private readonly ArrayList m_Users = new ArrayList();
		private DateTime m_MinimumDateTime = DateTime.MinValue;
		private DateTime m_MaximumDateTime = DateTime.MaxValue;

		public OperationCollection Operations
		{
			get { return m_Operations; }
		}

		/// <summary>
		/// <see cref="TableConstraint"/>s.
		/// </summary>
		public IList Tables
		{
			get { return m_Tables; }
		}

		/// <summary>
		/// <see cref="UserConstraint"/>s.
		/// </summary>
		public IList Users
		{
			get { return m_Users; }
		}

		public DateTime MinimumDateTime
		{
			get { return m_MinimumDateTime; }
			set { m_MinimumDateTime = value; }
		}

		public DateTime MaximumDateTime
		{
			get { return m_MaximumDateTime; }
			set { m_MaximumDateTime = value; }
		}
	}

	/// <summary>
	/// A table a <see cref="Filter"/> allows.
	/// </summary>
	[Serializable]
	public class TableConstraint
	{
		private readonly int m_TableID;

		public TableConstraint(int tableID)
		{
			m_TableID = tableID;
		}

		public int TableID
		{
			get { return m_TableID; }
		}
	}

	/// <summary>
	/// A user a <see cref="Filter"/> allows.
	/// </summary>
	[Serializable]
	public class UserConstraint
	{
		private readonly short m_UserID;

		public UserConstraint(short userID)
		{
			m_UserID = userID;
		}

		/// <summary>
		/// The user given as the boxed ID the user list holds.
		/// </summary>
		public UserConstraint(object value, short userID)
		{
			m_UserID = userID;
		}

		public short UserID
		{
			get { return m_UserID; }
		}
	}
}
