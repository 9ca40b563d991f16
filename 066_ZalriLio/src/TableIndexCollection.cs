/*
 * Holds a table's indexes as a read-only typed list plus a case-insensitive map from generated
 * index name to index. It picks the index used to identify rows and orders indexes for creation or
 * removal. It also compares two collections by name to list added, removed and changed indexes.
 */
using System;
using System.Collections;
using System.Text;
using ZalriLio.LogRescue.Scripting;

internal class TableIndexCollection : TypedArrayList, IDiffable, IColumn
{
	private TableScript owner;
	private IDictionary indexesByName;

	public TableIndexCollection(TableScript owner, TableIndex[] indexes) : base(indexes)
	{
		MakeReadOnly();

		this.owner = owner;
		// Names are looked up case-insensitively, so two indexes whose names differ only in case
		// share one entry, and the later one wins.
		this.indexesByName = new Hashtable(new CaseInsensitiveHashCodeProvider(), new CaseInsensitiveComparer());
		foreach(TableIndex index in indexes)
			indexesByName[index.Name] = index;
	}

	protected override void CheckType(object value)
	{
		if (null == value as TableIndex)
			throw new ArgumentException(Messages.GetString("ERR_NOTINDEX"));
	}

	public TableIndex this[string name]
	{
		// A name with no matching index returns null.
		get { return (TableIndex) indexesByName[name]; }
	}

	public TableIndex ClusteredIndex
	{
		get
		{
			foreach (TableIndex index in this)
				if (index.IsClustered)
					return index;

			return null;
		}
	}

	public TableIndex PrimaryKeyIndex
	{
		get
		{
			foreach (TableIndex index in this)
				if (index.IsPrimaryKey)
					return index;

			return null;
		}
	}

	public TableIndex UniqueIndex
	{
		get
		{
			// Excludes clustered and primary-key indexes, so it never returns the same object as
			// the two properties above.
			foreach (TableIndex index in this)
				if (index.IsUniqueIndex && !index.IsClustered && !index.IsPrimaryKey)
					return index;

			return null;
		}
	}

	/// <summary>
	/// Prefers a unique clustered index, then the primary key, then another unique index. It throws
	/// NoIndexDefinedException only when none of these exists and no earlier candidate was
	/// rejected.
	/// </summary>
	public TableIndex GetUsableIndex(bool permitLOBDeletes)
	{
		bool failedDueToLOBs = false;

		TableIndex index = ClusteredIndex;
		if (null != index && index.IsUniqueIndex)
		{
			if (index.IsUsable(permitLOBDeletes))
				return index;
			failedDueToLOBs = true;
		}

		index = PrimaryKeyIndex;
		if (null != index)
		{
			if (index.IsUsable(permitLOBDeletes))
				return index;
			failedDueToLOBs = true;
		}

		index = UniqueIndex;
		if (null == index)
		{
			if (failedDueToLOBs)
				throw new NoUsableIndexException("Unable to find index that can be used to uniquely identify a row even though unique indices are defined.");
			
			throw new NoIndexDefinedException("No unique index defined for table.");
		}

		if (index.IsUsable(permitLOBDeletes))
			return index;

		throw new NoUsableIndexException("Unable to find index that can be used to uniquely identify a row even though unique indices are defined.");
	}

	private ArrayList GetOrderedIndexes(bool sortForDelete)
	{
		ArrayList allIndexes = new ArrayList();

		TableIndex index = ClusteredIndex;
		if (null != index)
			allIndexes.Add(index);

		index = PrimaryKeyIndex;
		// A clustered primary key is returned by both properties, so Contains keeps it from being
		// added twice.
		if (null != index && !allIndexes.Contains(index))
			allIndexes.Add(index);

		index = UniqueIndex;
		if (null != index)
			allIndexes.Add(index);

		// Reversing makes removal run unique, then primary key, then clustered, the opposite of
		// the creation order.
		if (sortForDelete)
			allIndexes.Reverse();

		return allIndexes;
	}

	public IList GetCreateSQL(IWarningSink warn, IErrorHandlerProvider err)
	{
		ArrayList allIndexes = GetOrderedIndexes(false);
		// A table with none of these indexes gets a high-severity warning and an empty command
		// list.
		if (0 == allIndexes.Count)
			warn.Warning(owner.QualifiedTableName, string.Format(Messages.GetString("WARN_NOUNIQUE"), owner.QualifiedTableName), WarningSeverity.High);

		ArrayList commandSQL = new ArrayList();
		for (int i = 0, len = allIndexes.Count; i < len; ++i)
			commandSQL.AddRange(((TableIndex) allIndexes[i]).GetCreateSQL(warn, err));

		return commandSQL;
	}

	public IList GetDropSQL(IWarningSink warn, IErrorHandlerProvider err)
	{
		ArrayList allIndexes = GetOrderedIndexes(true);

		ArrayList commandSQL = new ArrayList();
		for (int i = 0, len = allIndexes.Count; i < len; ++i)
			commandSQL.AddRange(((TableIndex) allIndexes[i]).GetDropSQL(warn, err));

		// One more error-handler check is added after all the drop commands, when the provider
		// returns text.
		StringBuilder endOfScriptErrorHandler = new StringBuilder();
		err.AppendErrorHandlerSQL(endOfScriptErrorHandler);
		if (endOfScriptErrorHandler.Length > 0)
			commandSQL.Add(endOfScriptErrorHandler.ToString());

		return commandSQL;
	}

	public void Diff(IDiffable target, DifferenceList differences)
	{
		TableIndexCollection t = target as TableIndexCollection;
		if (null == t)
			throw new ArgumentException();

		foreach (TableIndex index in indexesByName.Values)
		{
			// Indexes are matched by name. A missing or non-equivalent match records a difference
			// from this index to the target's index, which may be null.
			TableIndex t_index = t[index.Name];
			if (null == t_index || !TableIndex.AreEquivalent(index, t_index))
				differences.Append(new ColumnDifference(index, t_index));
		}

		// Indexes found only in the target are recorded with a null source.
		foreach (TableIndex index in t.indexesByName.Values)
		{
			if (null == this[index.Name])
				differences.Append(new ColumnDifference(null, index));
		}
	}
}
