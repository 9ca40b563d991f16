/*
 * Wraps one source-to-target column mapping and records whether that pair acts as a comparison
 * key. The key flag can only be turned on when both columns' Oracle types pass
 * DataTypeSupportInfo's key check. When that check fails, the ComparisonKey setter throws and
 * TrySetComparisonKey returns false.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare
{
	public sealed class ColumnComparisonSettings
	{
		private readonly Mapping<IColumn> m_ColumnMapping;
		private bool m_ComparisonKey;

		public ColumnComparisonSettings(Mapping<IColumn> columnMapping)
		{
			m_ColumnMapping = columnMapping;
		}

		public IColumn SourceColumn
		{
			get { return m_ColumnMapping.Source; }
		}

		public IColumn TargetColumn
		{
			get { return m_ColumnMapping.Target; }
		}

		public bool ComparisonKey
		{
			get { return m_ComparisonKey; }
			set
			{
				// The key can only be set when both sides of the mapping have a type that
				// can be used as a key.
				if (value && !CanBeAComparisonKey())
				{
					throw new InvalidOperationException("The source or target column includes a datatype that cannot be set as a comparison key.");
				}
				m_ComparisonKey = value;
			}
		}

		/// <summary>
		/// Non-throwing twin of the ComparisonKey setter: a refused true leaves the flag as it was,
		/// and clearing the flag always succeeds.
		/// </summary>
		public bool TrySetComparisonKey(bool value)
		{
			if (value && !CanBeAComparisonKey()) return false;
			m_ComparisonKey = value;
			return true;
		}

		private bool CanBeAComparisonKey()
		{
			return DataTypeSupportInfo.DatatypeCanBeAComparisonKey(m_ColumnMapping.Source.Datatype.OracleType) &&
				   DataTypeSupportInfo.DatatypeCanBeAComparisonKey(m_ColumnMapping.Target.Datatype.OracleType);
		}
	}
}
