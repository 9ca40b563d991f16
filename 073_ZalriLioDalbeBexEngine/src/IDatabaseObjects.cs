/*
 * Declares an enumerable collection of database objects with an untyped lookup by fully qualified
 * name, hidden from editor completion.
 */
namespace ZalriLio.DalbeBex.Engine
{
	public interface IDatabaseObjects : System.Collections.IEnumerable
	{
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		IDatabaseObject get_UntypedItem(string fullyQualifiedName);
	}
}
