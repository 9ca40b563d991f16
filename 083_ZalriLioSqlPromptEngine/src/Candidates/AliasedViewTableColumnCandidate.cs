/*
 * Wraps one column of an aliased table, view or Cte so that the column reports the alias as its
 * owning table. Name, type, computed, key and underlying-field answers come from the wrapped
 * column, read through IColumnInfo when it implements that interface and false or null otherwise.
 * The table name comes from the owning AliasedViewTableCandidate, and no owner is ever reported,
 * so the alias alone qualifies the column.
 */
using System;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
	/// <summary>
	/// This class wraps candidate columns as they are being invented from aliased view tables (ie, CTEs).
	/// </summary>
	public class AliasedViewTableColumnCandidate : AbstractCandidate, IColumnInfo, ISqlTypedInfo
	{
		#region Fields
		private AliasedViewTableCandidate m_OwningTable;
		private ICandidate m_Column;
		#endregion
		#region Constructors
		internal AliasedViewTableColumnCandidate(AliasedViewTableCandidate table, ICandidate column)
		{
			if (table == null) throw new ArgumentNullException("table");
			if (column == null) throw new ArgumentNullException("column");
			m_OwningTable = table;
			m_Column = column;
		}
		#endregion
		#region ReadOnly Table Columns
		/// <summary>
		/// The parent aliased table.
		/// </summary>
		public AliasedViewTableCandidate OwningTable { get { return m_OwningTable; } }

		#region The wrapped candidate stuff..lets you dig down through the "aha" layers
		/// <summary>
		/// The column that this wraps.
		/// </summary>
		public ICandidate WrappedColumn { get { return m_Column; } }
		#endregion The wrapped candidate stuff..lets you dig down through the "aha" layers
		#endregion ReadOnly Table Columns
		#region ICandidate Members
		/// <summary>
		/// Keeps the wrapped column's name; the alias replaces only the table part.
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
		/// The column itself is not an alias here, even though its owning table is; the
		/// table-variable column wrapper reports true instead.
		/// </summary>
		public override bool IsAlias { get { return false; } }
		#endregion
		#region IColumnInfo Members
		public string ColumnName { get { return this.Name; } }

		public bool HasOwningViewTable { get { return true; } }
		/// <summary>
		/// AliasedViewTableCandidate inherits IsAlias true from AliasedCandidate, so this is true
		/// for every column.
		/// </summary>
		public bool IsOwningViewTableAliased { get { return m_OwningTable.IsAlias; } }
		/// <summary>
		/// This is the owning table's alias. For a table aliased as o, ViewTableName and
		/// QualifiedViewTableName are both o, because ViewTableOwner is null.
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
		/// This follows DalbeBexField, so it is true only when the wrapped column supplies a
		/// non-null field.
		/// </summary>
		public bool HasDalbeBexField { get { return (null != DalbeBexField); } }
		/// <summary>
		/// Forwarded from the wrapped column, unlike the table-variable column wrapper, which
		/// always reports null.
		/// </summary>
		public Field DalbeBexField { get { var info = m_Column as IColumnInfo; if (info != null) { return info.DalbeBexField; } return null; } }
		#endregion ReadOnly Column Members

	}
}
