/*
 * Holds per-table scripting settings: the table name, constraint and nested-table option objects
 * built with the same rebuild flag, and a dependency flag that defaults to true. The two virtual
 * hooks return every column unchanged and accept every constraint, so a subclass can override them
 * to substitute columns or filter constraints.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
	public class TableScriptOptions
	{
		private readonly ConstraintScriptOptions m_ConstraintScriptOptions;
		private readonly string m_TableName;
		private readonly bool m_IncludeDependencies = true;
		private NestedTableScriptOptions m_NestedTableScriptOptions = null;

		public TableScriptOptions(string tableName, bool rebuild)
		{
			m_TableName = tableName;
			m_ConstraintScriptOptions = new ConstraintScriptOptions(rebuild);
			m_NestedTableScriptOptions = new NestedTableScriptOptions(rebuild);
		}

		/// <summary>
		/// Chains to the two-argument constructor first, so both child option objects exist before
		/// the dependency flag is overwritten.
		/// </summary>
		public TableScriptOptions(string tableName, bool rebuild, bool includeDeps) : this(tableName, rebuild)
		{
			m_IncludeDependencies = includeDeps;
		}

		public ConstraintScriptOptions ConstraintScriptOptions => m_ConstraintScriptOptions;

	    public bool IncludeDependencies => m_IncludeDependencies;

	    public string TableName => m_TableName;

		public NestedTableScriptOptions NestedTableScriptOptions => m_NestedTableScriptOptions;

        /// <summary>
        /// Gets the replaced IColumn instance
        /// </summary>
        /// <param name="c">Original IColumn</param>
        /// <returns>The replaced IColumn instance if the original column should be replaced; otherwise it will return itself</returns>
        public virtual IColumn GetColumnReplacement(IColumn c)
		{
			return c;
		}

		public virtual bool IncludeConstraint(IConstraint constraint)
		{
			return true;
		}
	}
}
