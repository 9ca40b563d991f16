using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
	internal sealed class RefConstraint : IRefConstraint
	{
		private readonly ITable m_Parent;
		private readonly string m_ColumnName;
		public RefConstraint(ITable parent, string columnName)
		{
			m_Parent = parent;
			m_ColumnName = columnName;
		}

		/// <summary>
		/// Qualifies only the column name; the parent table is not part of it.
		/// </summary>
		public string FullyQualifiedName
		{
			get { return StringUtils.QualifyName(ColumnName); }
		}
		public ITable Parent
		{
			get { return m_Parent; }
		}

		/// <summary>
		/// Table (Nested Table) Column Name for which ref constraint defined
		/// </summary>
		public string ColumnName
		{
			get { return m_ColumnName; }
		}
		/// <summary>
		/// ...key while mapping to the row ID of the object table instead of the primary key
		/// </summary>		
		public bool WithRowId { get; internal set; }

		/// <summary>
		/// ...limit the table of the REF that can appear in the constraint
		/// </summary>
		public bool IsScoped { get; internal set; }
		/// <summary>
		/// If the constraint limits the table of the refs, the schema of this that table can appear in the constraint
		/// </summary>
		public string ScopedTableSchema { get; internal set; }
		/// <summary>
		/// If the constraint limits the name of the refs, the name of this that table can appear in the constraint
		/// </summary>
		public string ScopedTableName { get; internal set; }
	}
}
