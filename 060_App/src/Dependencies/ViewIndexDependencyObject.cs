/*
 * Wraps an index as a database object and also keeps the view or table it belongs to, which must
 * not be null.
 */
using ZalriLio.DalbeBex.Engine;

namespace Dependencies;

internal class ViewIndexDependencyObject : SqlDatabaseObjectWrapper
{
	private ViewTableSuperClass viewOrTable;

	internal ViewTableSuperClass ViewOrTable
	{
		get
		{
			return viewOrTable;
		}
		set
		{
			viewOrTable = value;
		}
	}

	public ViewIndexDependencyObject(ViewTableSuperClass viewTable, Index index)
		: base(index)
	{
		if (viewTable == null)
		{
			throw new System.ArgumentNullException("viewTable");
		}
		ViewOrTable = viewTable;
	}
}
