/*
 * A table or view on one side of a mapping: its type description, fully qualified name, owner and
 * name.
 */
using ZalriLio.Compare.CommonUI.Interfaces;

namespace ZalriLio.SqlServer.SharedGUI.Model.Data.Mapping
{
	public interface ITableView
	{
		IObjectTypeDescription ObjectTypeDescription { get; }

		string FullyQualifiedName { get; }

		string Owner { get; }

		string Name { get; }
	}
}
