using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Engine.Helpers;
using static ZalriLio.LogRescue.Engine.SqlDataTypeExtract;

namespace ZalriLio.LogRescue.UI
{
	/// <summary>
	/// A simple struct to represent a value to be rendered. This takes the context of the value
	/// to be displayed - i.e. the LogEntryExtract that it is from, the corresponding LogEntry.Field etc.
	/// </summary>
	internal struct FieldChangeInfo
	{
		private object m_value;
		private BaseSqlDataTypes m_type;
		private bool m_isZalriLioTransaction;
		private bool m_isChanged;
		private bool m_isUnknown;
		private bool m_isUnicode;
		private bool m_showBeforeData;
		private bool m_isBefore;

		public FieldChangeInfo(LogEntryExtract lex, LogEntrySummary.Field field)
		{
			// A null field gives a null value, an Unknown type and IsUnknown true, and all other
			// flags false, so callers need no null checks.
			m_value = (field == null ? null : field.NewValue);
			m_type = (field == null ? BaseSqlDataTypes.Unknown : field.BaseDataType);
			m_isZalriLioTransaction = (lex != null && lex.ZalriLioTransaction);
			m_isChanged = (field != null && !field.Same);
			m_isUnknown = (field == null || field.Unknown);
			m_isUnicode = (field != null && field.IsUnicode);
			// Row-change means an Update, Delete or Data operation, so only these show
			// before-data. A null extract gives false.
			m_isBefore = false;
			m_showBeforeData = (lex != null && (lex.Operation == LogEntryExtract.SimpleOperation.Update || lex.Operation == LogEntryExtract.SimpleOperation.Delete || lex.Operation == LogEntryExtract.SimpleOperation.Data));
		}

		/// <summary>
		/// The same for the value before the change (the field's old value) when isBefore is set.
		/// </summary>
		public FieldChangeInfo(LogEntryExtract lex, LogEntrySummary.Field field, bool isBefore) : this(lex, field)
		{
			if (isBefore)
				m_value = (field == null ? null : field.OldValue);
			m_isBefore = isBefore;
		}

		public object Value { get { return m_value; } }
		public BaseSqlDataTypes DataType { get { return m_type; } }
		public bool IsZalriLioTransaction { get { return m_isZalriLioTransaction; } }
		public bool IsChanged { get { return m_isChanged; } }
		public bool IsUnknown { get { return m_isUnknown; } }
		public bool IsUnicode { get { return m_isUnicode; } }
		public bool IsRowChange { get { return m_showBeforeData; } }
		public bool IsBefore { get { return m_isBefore; } }
	}
}
