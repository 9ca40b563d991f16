/*
 * Groups a table's columns by their index flags and builds one index per non-empty group, returned
 * as a collection ordered clustered, primary key, unique.
 */
using System.Collections;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Scripting;
using static ZalriLio.LogRescue.Engine.LogEntrySummary;

internal class TableIndexFactory
{
	public static TableIndexCollection CreateIndexes(TableScript owner)
	{
		ColumnCollection columns = owner.Columns;

		ArrayList clusterFieldList = new ArrayList();
		ArrayList pkFieldList = new ArrayList();
		ArrayList ukFieldList = new ArrayList();

		ArrayList[] fieldLists = new ArrayList[] { clusterFieldList, pkFieldList, ukFieldList };

		foreach (Column column in columns)
		{
			Field field = column.LogEntryField;

			// Each column joins at most one group, checked primary key first, so a clustered
			// primary-key column goes to the primary-key group; unflagged columns are ignored.
			if (field.PrimaryKeyColumn)
				pkFieldList.Add(field);
			else if (field.IsClustering)
				clusterFieldList.Add(field);
			else if (field.IsUniqueButNotPrimaryKey)
				ukFieldList.Add(field);
		}

		ArrayList indexList = new ArrayList();
		foreach (ArrayList fieldList in fieldLists)
		{
			// Only flagged columns reach the TableIndex constructor, so its check for unflagged
			// columns does not fail here.
			if (fieldList.Count > 0)
				indexList.Add(new TableIndex(owner, new ColumnCollection(owner, (Field[])fieldList.ToArray(typeof(Field)))));
		}

		return new TableIndexCollection(owner, (TableIndex[]) indexList.ToArray(typeof(TableIndex)));
	}
}
