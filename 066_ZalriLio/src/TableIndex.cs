/*
 * Represents one primary-key, clustered or unique index of a table, built from its flagged
 * columns, and generates the SQL to create, drop or replace it. Its kind comes from the columns'
 * log-entry flags, and its name is derived from the owning table's qualified name. Two indexes
 * compare equal when their name, flags and table match. GetMigrateSQL returns nothing for
 * equivalent indexes; otherwise it drops this index and creates the target.
 */
using System;
using System.Collections;
using System.Text;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Scripting;

internal class TableIndex : ColumnBase, IColumn
{
	private TableScript owner;
	private ColumnCollection columns;
	private string name;
	private bool isPrimaryKey;
	private bool isClustered;
	private bool isUnique;

	public TableIndex(TableScript owner, ColumnCollection columns)
	{
		this.owner = owner;
		this.columns = columns;

		// Each flag is set when any column carries it, so one clustered primary-key column makes
		// the whole index clustered. A column with none of the three flags makes the constructor
		// throw.
		foreach (Column column in columns)
		{
			if (column.LogEntryField.PrimaryKeyColumn)
				this.isPrimaryKey = true;

			if (column.LogEntryField.IsClustering)
				this.isClustered = true;

			if (column.LogEntryField.IsUniqueButNotPrimaryKey)
				this.isUnique = true;

			if (!column.LogEntryField.PrimaryKeyColumn
				&& !column.LogEntryField.IsClustering
				&& !column.LogEntryField.IsUniqueButNotPrimaryKey)
			{
				throw new ArgumentException(String.Format(Messages.GetString("ERR_NOTPARTOFINDEX"), column.FullColumnName, this.owner.QualifiedTableName));
			}
		}
	}

	public string Name
	{
		get
		{
			// The generated name is cached on first read. Example: a primary key on [dbo].[Orders]
			// gives "[dbo_Orders]" after the first replacement and "_dbo_Orders_" after the next
			// two. With the prefix it becomes "PK__dbo_Orders_", and "PK__dbo_Orders" once
			// trailing underscores are removed.
			if (name == null)
			{
				StringBuilder indexName = new StringBuilder();

				if (IsPrimaryKey)
					indexName.Append("PK");
				else if (IsClustered)
					indexName.Append("CL");
				else
					indexName.Append("U");

				indexName.Append("_");

				string tablename = owner.QualifiedTableName;
				tablename = tablename.Replace("].[", "_");
				tablename = tablename.Replace('[', '_');
				tablename = tablename.Replace(']', '_');
				
				indexName.Append(tablename);

				// The loop always stops at the prefix letters, so it can never empty the builder.
				while (indexName[indexName.Length - 1] == '_')
					indexName.Remove(indexName.Length - 1, 1);
				
				name = indexName.ToString();
			}

			// The cached name is escaped and bracketed on every read, so the returned text differs
			// from the stored name field.
			return "[" + SqlValueHelper.EscapeTSQLIdentifierProblematicCharacters(name) + "]";
		}
		set
		{
			throw new InvalidOperationException();
		}
	}

	public ColumnCollection Columns
	{
		get { return columns; }
	}

	public bool IsPrimaryKey
	{
		get { return isPrimaryKey; }
	}

	public bool IsClustered
	{
		get { return isClustered; }
	}

	public bool IsUniqueIndex
	{
		get { return isPrimaryKey || isUnique; }
	}

	public bool IsColumnSetEmpty
	{
		get { return columns.Count == 0; }
	}

	public bool IsUsable(bool permitLOBDeletes)
	{
		return !IsColumnSetEmpty;
	}

	public override bool Equals(object obj)
	{
		TableIndex index = obj as TableIndex;
		if (null == index)
			return false;

		// Compares the name field, the three flags and the owning table's qualified name; the
		// column lists are not compared.
		if (name != index.name || isUnique != index.isUnique || isPrimaryKey != index.isPrimaryKey || isClustered != index.isClustered || owner.QualifiedTableName != index.owner.QualifiedTableName)
			return false;

		return true;
	}

	public override int GetHashCode()
	{
		// Hashes the bracketed Name, and reading Name also fills the cached name field.
		return Name.GetHashCode();
	}

	public static bool AreEquivalent(TableIndex left, TableIndex right)
	{
		object leftObj = left;
		object rightObj = right;
		// Two nulls or the same instance are equivalent; otherwise left must be non-null and
		// Equals decides.
		return leftObj == rightObj || (leftObj != null && left.Equals(right));
	}

	public static bool AreDifferent(TableIndex left, TableIndex right)
	{
		return !AreEquivalent(left, right);
	}

	private string GetCreatePrimaryKeySQL(IWarningSink warn)
	{
		System.Text.StringBuilder sql = new System.Text.StringBuilder();

		sql.Append("ALTER TABLE ");
		sql.Append(owner.QualifiedTableName);
		sql.Append(" ADD CONSTRAINT ");
		sql.Append(Name);
		sql.Append(" PRIMARY KEY ");

		if (IsClustered)
			sql.Append("CLUSTERED");
		else
			sql.Append("NONCLUSTERED");

		sql.Append(" ( ");

		// A composite key adds a medium warning about column order; columns are listed in
		// collection order.
		if (columns.Count > 1)
		{
			warn.Warning(owner.QualifiedTableName, String.Format(Messages.GetString("WARN_PKCOLUMNORDER"), owner.QualifiedTableName), WarningSeverity.Medium);
		}

		for (int i = 0, len = columns.Count; i < len; i++)
		{
			sql.Append(((Column) columns[i]).FullColumnName);

			if (i < len - 1)
				sql.Append(", ");
		}

		sql.Append(" )");

		return sql.ToString();
	}

	private string GetCreateIndexSQL(IWarningSink warn)
	{
		// Every generated index statement comes with a low-severity sort-order warning.
		warn.Warning(owner.QualifiedTableName, String.Format(Messages.GetString("WARN_SORTORDER"), Name, owner.QualifiedTableName), WarningSeverity.Low);

		System.Text.StringBuilder sql = new System.Text.StringBuilder();

		sql.Append("CREATE ");

		// Example: a unique non-clustered index gives "CREATE UNIQUE NONCLUSTERED INDEX". A
		// non-unique clustered index gives "CREATE CLUSTERED INDEX" plus a medium warning.
		if (IsUniqueIndex)
			sql.Append("UNIQUE ");
		else if (IsClustered)
			warn.Warning(owner.QualifiedTableName, string.Format(Messages.GetString("WARN_NONUNIQUECLUSTERED"), Name, owner.QualifiedTableName), WarningSeverity.Medium);

		if (!IsClustered)
			sql.Append("NON");

		sql.Append("CLUSTERED INDEX ");
		sql.Append(Name);
		sql.Append("\nON ");
		sql.Append(owner.QualifiedTableName);
		sql.Append(" ( ");

		if (columns.Count > 1)
		{
			warn.Warning(owner.QualifiedTableName, String.Format(Messages.GetString("WARN_INDEXCOLUMNORDER"), Name, owner.QualifiedTableName), WarningSeverity.Medium);
		}

		for (int i = 0, len = columns.Count; i < len; i++)
		{
			sql.Append(((Column)columns[i]).FullColumnName);

			if (i < len - 1)
				sql.Append(", ");
		}

		sql.Append(" )");

		return sql.ToString();
	}

	public IList GetCreateSQL(IWarningSink warn, IErrorHandlerProvider err)
	{
		IList commandSQL = new ArrayList();
		commandSQL.Add(IsPrimaryKey ? GetCreatePrimaryKeySQL(warn) : GetCreateIndexSQL(warn));

		// The error-handler text is added as a separate command only when the provider returns
		// some.
		string errorHandlerSQL = err.GetErrorHandlerSQL();
		if (errorHandlerSQL.Length > 0)
			commandSQL.Add(errorHandlerSQL);

		return commandSQL;
	}

	private string GetDropConstraintSQL(IWarningSink warn)
	{
		StringBuilder sql = new StringBuilder();

		sql.Append("ALTER TABLE ");
		sql.Append(owner.QualifiedTableName);
		sql.Append("\nDROP\nCONSTRAINT ");
		sql.Append(Name);

		return sql.ToString();
	}

	private string GetDropIndexSQL(IWarningSink warn)
	{
		StringBuilder sql = new StringBuilder();

		sql.Append("DROP INDEX ");
		sql.Append(owner.QualifiedTableName);
		sql.Append(".");
		sql.Append(Name);

		return sql.ToString();
	}

	public IList GetDropSQL(IWarningSink warn, IErrorHandlerProvider err)
	{
		IList commandSQL = new ArrayList();
		// Primary keys are dropped as table constraints; other indexes are dropped with DROP INDEX
		// table.name.
		commandSQL.Add(IsPrimaryKey ? GetDropConstraintSQL(warn) : GetDropIndexSQL(warn));

		string errorHandlerSQL = err.GetErrorHandlerSQL();
		if (errorHandlerSQL.Length > 0)
			commandSQL.Add(errorHandlerSQL);

		return commandSQL;
	}

	private IList MigrateTo(TableIndex target, IWarningSink warn, IErrorHandlerProvider err)
	{
		// Migration is defined only between indexes with the same generated name; any other pair
		// throws.
		if (Name != target.Name)
			throw new IndexMismatchException(String.Format(Messages.GetString("ERR_NOTSAMEINDEX"), Name, target.Name));

		if (AreEquivalent(this, target))
		{
			return new string[] {};
		}
		else
		{
			ArrayList commandSQL = new ArrayList();
			// A changed index is replaced by dropping this one, then creating the target, each
			// followed by its error-handler text if there is any.
			commandSQL.AddRange(GetDropSQL(warn, err));
			commandSQL.AddRange(target.GetCreateSQL(warn, err));
			return commandSQL;
		}
	}

	public IList GetMigrateSQL(ColumnBase target, IWarningSink warn, IErrorHandlerProvider err)
	{
		TableIndex index = target as TableIndex;
		// True when target is null or not a TableIndex, in which case an ArgumentException is
		// thrown.
		if (AreEquivalent(null, index))
			throw new ArgumentException();

		return MigrateTo(index, warn, err);
	}

	public ObjectType Type
	{
		get
		{
			return ObjectType.Index;
		}
	}
}
