/*
 * Presents a column under an alias while forwarding type, computed, key and field queries to the
 * wrapped candidate. Each forwarded member casts the wrapped column to IColumnInfo and answers
 * false or null when it does not implement that interface, so a plain candidate can still be
 * wrapped. ColumnName comes from the alias, while the view or table name and owner still come from
 * the wrapped column.
 */
using ZalriLio.DalbeBex.Engine;
using System;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
	public class AliasedColumnCandidate : AliasedCandidate, IColumnInfo, ISqlTypedInfo
	{
		#region Fields
		private ICandidate m_Column;
		#endregion Fields

		#region Constructors
		/// <summary>
		/// The base constructor runs first, so a null alias throws before the column is checked.
		/// </summary>
		internal AliasedColumnCandidate(ICandidate column, string alias)
			: base(alias)
		{
			if (column == null) throw new ArgumentNullException("column");
			m_Column = column;
		}
		#endregion Constructors

		#region AbstractCandidate Members
		public override SqlPromptObjectType ObjectType { get { return SqlPromptObjectType.Column; } }
		public override bool IsSystemObject { get { return m_Column.IsSystemObject; } }
		#endregion AbstractCandidate Members

		#region IColumnInfo Members
		public ICandidate AliasedColumn { get { return m_Column; } }
		/// <summary>
		/// Returns the alias, not the wrapped column's name; AliasedColumn reaches the underlying
		/// column.
		/// </summary>
		public string ColumnName { get { return Name; } }

		public bool HasOwningViewTable
		{
			get
			{
				var info = m_Column as IColumnInfo;
				return (info != null && info.HasOwningViewTable);
			}
		}
		/// <summary>
		/// Fixed at true whether or not the wrapped column has an owning view or table.
		/// </summary>
		public bool IsOwningViewTableAliased { get { return true; } }
		public string ViewTableName { get { var info = m_Column as IColumnInfo; if (info != null) { return info.ViewTableName; } return null; } }
		public string ViewTableOwner { get { var info = m_Column as IColumnInfo; if (info != null) { return info.ViewTableOwner; } return null; } }
		public string QualifiedViewTableName { get { var info = m_Column as IColumnInfo; if (info != null) { return info.QualifiedViewTableName; } return null; } }

		public bool IsTypeKnown
		{
			get
			{
				var info = m_Column as IColumnInfo;
				return (info != null && info.IsTypeKnown);
			}
		}
		public string TypeString { get { var info = m_Column as IColumnInfo; if (info != null) { return info.TypeString; } return null; } }

		public bool IsComputed
		{
			get
			{
				var info = m_Column as IColumnInfo;
				return (info != null && info.IsComputed);
			}
		}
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
		public bool HasDalbeBexField
		{
			get
			{
				var info = m_Column as IColumnInfo;
				return (info != null && info.HasDalbeBexField);
			}
		}
		public Field DalbeBexField { get { var info = m_Column as IColumnInfo; if (info != null) { return info.DalbeBexField; } return null; } }
		#endregion ReadOnly Column Members
	}
}
