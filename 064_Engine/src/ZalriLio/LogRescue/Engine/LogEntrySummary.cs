using System;

namespace ZalriLio.LogRescue.Engine
{
	/// <summary>
	/// The decoded contents of one log entry: for each column of the table it touches, the column's
	/// schema details with the value before (old) and after (new) the operation.
	/// </summary>
	public class LogEntrySummary
	{
		/// <summary>
		/// One column of a summarised log entry.
		/// </summary>
		public class Field
		{
			private readonly string m_Name;
			private readonly object m_OldValue;
			private readonly object m_NewValue;
			private readonly bool m_Unknown;

			internal Field(string name, object oldValue, object newValue, bool unknown)
			{
				m_Name = name;
				m_OldValue = oldValue;
				m_NewValue = newValue;
				m_Unknown = unknown;
			}

			public string Name { get { return m_Name; } }

			public object OldValue { get { return m_OldValue; } }

			public object NewValue { get { return m_NewValue; } }

			/// <summary>
			/// True when the value could not be read from the log.
			/// </summary>
			public bool Unknown { get { return m_Unknown; } }

			/// <summary>
			/// True when the old and new values are equal (binary values byte by byte).
			/// </summary>
			public bool Same
			{
				get
				{
					byte[] oldBytes = m_OldValue as byte[];
					byte[] newBytes = m_NewValue as byte[];
					if (oldBytes != null && newBytes != null)
					{
						if (oldBytes.Length != newBytes.Length)
						{
							return false;
						}
						for (int i = 0; i < oldBytes.Length; i++)
						{
							if (oldBytes[i] != newBytes[i])
							{
								return false;
							}
						}
						return true;
					}
					return Equals(m_OldValue, m_NewValue);
				}
			}

			internal SqlDataTypeExtract.BaseSqlDataTypes BaseDataTypeValue = SqlDataTypeExtract.BaseSqlDataTypes.SQL_UNKNOWN;

			public SqlDataTypeExtract.BaseSqlDataTypes BaseDataType { get { return BaseDataTypeValue; } }

			/// <summary>
			/// The column's type as written in a column definition, e.g. "nvarchar(20)".
			/// </summary>
			internal string SqlTypeValue;

			public string SqlType { get { return SqlTypeValue; } }

			internal int LengthValue;

			public int Length { get { return LengthValue; } }

			internal byte PrecisionValue;

			public byte Precision { get { return PrecisionValue; } }

			internal byte ScaleValue;

			public byte Scale { get { return ScaleValue; } }

			internal bool IsLOBValue;

			public bool IsLOB { get { return IsLOBValue; } }

			internal bool IsUnicodeValue;

			public bool IsUnicode { get { return IsUnicodeValue; } }

			internal bool IsIdentityValue;

			public bool IsIdentity { get { return IsIdentityValue; } }

			internal bool IsUdtValue;

			public bool IsUdt { get { return IsUdtValue; } }

			internal bool IsClusteringValue;

			public bool IsClustering { get { return IsClusteringValue; } }

			internal bool PrimaryKeyColumnValue;

			public bool PrimaryKeyColumn { get { return PrimaryKeyColumnValue; } }

			internal bool IsUniqueButNotPrimaryKeyValue;

			public bool IsUniqueButNotPrimaryKey { get { return IsUniqueButNotPrimaryKeyValue; } }
		}

		private readonly Field[] m_Fields;

		internal LogEntrySummary(Field[] fields)
		{
			if (fields == null)
			{
				throw new ArgumentNullException("fields");
			}
			m_Fields = fields;
		}

		public Field[] Fields { get { return m_Fields; } }
	}
}
