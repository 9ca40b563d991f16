/*
 * Collection of views and tables keyed by fully qualified name, with the case-sensitivity choice
 * and optional starting count handed to the base.
 */
using ZalriLio.Shared.Utils;

namespace ZalriLio.DalbeBex.Engine
{
	public sealed class ViewsAndTables : KeyedCollection<ViewTableSuperClass>
	{
		internal ViewsAndTables(bool caseSensitive) : base(caseSensitive)
		{ }
        
		internal ViewsAndTables(bool caseSensitive, int count) : base(caseSensitive, count)
		{ }

		protected internal override string GetKey(ViewTableSuperClass vtsc)
		{
			return vtsc.FullyQualifiedName;
		}
	}
}
