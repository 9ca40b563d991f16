/*
 * Wraps one column of an aliased table variable so that the column reports the alias as its owning
 * table. Name, type, computed and key answers come from the wrapped column, read through
 * IColumnInfo when it implements that interface and false or null otherwise. The table name comes
 * from the owning AliasedTableVariableCandidate, and no owner or underlying field is ever
 * reported.
 */
using System;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
	/// <summary>
	/// This class wraps a candidate column when it is being invented from candidate table variable.
	/// </summary>
	public class AliasedTableVariableColumnCandidate : AbstractCandidate, IColumnInfo, ISqlTypedInfo
	{
		#region Fields
		private AliasedTableVariableCandidate m_OwningTable;
		private ICandidate m_Column;
		#endregion

		#region Constructors
		internal AliasedTableVariableColumnCandidate(AliasedTableVariableCandidate table, ICandidate column)
		{
			if (table == null) throw new ArgumentNullException("table");
			if (column == null) throw new ArgumentNullException("column");
			m_OwningTable = table;
			m_Column = column;
		}
		#endregion Constructors

		#region ReadOnly Table Columns
		/// <summary>
		/// The parent aliased table variable.
		/// </summary>
		public AliasedTableVariableCandidate OwningVariable { get { return m_OwningTable; } }

		#region The wrapped candidate stuff..lets you dig down through the "aha" layers
		/// <summary>
		/// The column that this wraps.
		/// </summary>
		public ICandidate WrappedColumn { get { return m_Column; } }
		#endregion The wrapped candidate stuff..lets you dig down through the "aha" layers
		#endregion ReadOnly Table Columns

		#region ICandidate Members
		/// <summary>
		/// The column keeps the wrapped column's name; only its owning table changes to the alias.
		/// </summary>
		public override string Name { get { return m_Column.Name; } }

		public override bool HasOwner { get { return false; } }
		public override string Owner { get { return null; } }

		public override string CompletionName { get { return this.Name; } }
		public override string CompletionText { get { return this.Name; } }
		#endregion ICandidate Members

		#region ICandidateInfo Members
		public override SqlPromptObjectType ObjectType { get { return SqlPromptObjectType.Column; } }
		public override bool IsSystemObject { get { return m_Column.IsSystemObject; } }
		/// <summary>
		/// Reports true, unlike AliasedViewTableColumnCandidate, which reports false for its
		/// columns.
		/// </summary>
		public override bool IsAlias { get { return true; } }
		#endregion

		#region IColumnInfo Members
		public string ColumnName { get { return this.Name; } }

		public bool HasOwningViewTable { get { return true; } }
		/// <summary>
		/// AliasedTableVariableCandidate inherits IsAlias true from AliasedCandidate, so this is
		/// true for every column.
		/// </summary>
		public bool IsOwningViewTableAliased { get { return m_OwningTable.IsAlias; } }
		/// <summary>
		/// This is the owning variable's alias name. Because ViewTableOwner is null,
		/// QualifiedViewTableName is the same unqualified alias: alias t gives t.
		/// </summary>
		public string ViewTableName { get { return m_OwningTable.Name; } }
		public string ViewTableOwner { get { return null; } }
		public string QualifiedViewTableName { get { return this.ViewTableName; } }

		public bool IsTypeKnown { get { var info = m_Column as IColumnInfo; return (info != null && info.IsTypeKnown); } }
		public string TypeString { get { var info = m_Column as IColumnInfo; if (info != null) { return info.TypeString; } return null; } }

		public bool IsComputed { get { var info = m_Column as IColumnInfo; return (info != null && info.IsComputed); } }
		public string ComputedText { get { var info = m_Column as IColumnInfo; if (info != null) { return info.ComputedText; } return null; } }
		#endregion IColumnInfo Members

		#region ReadOnly Column Members
		public bool IsPrimaryKeyColumn()
		{
			var info = m_Column as IColumnInfo;
			return (info != null && info.IsPrimaryKeyColumn());
		}
		public bool IsForeignKeyColumn()
		{
			var info = m_Column as IColumnInfo;
			return (info != null && info.IsForeignKeyColumn());
		}
		/// <summary>
		/// Fixed at false and null even when the wrapped column has an underlying field, unlike the
		/// view-table column wrapper, which forwards it.
		/// </summary>
		public bool HasDalbeBexField { get { return false; } }
		public Field DalbeBexField { get { return null; } }
		#endregion ReadOnly Column Members

	}
}
