/*
 * Pairs a column name with its ordering, which is NotSpecified when neither ASC nor DESC is given.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.General
{
	#region IOrderedColumn
	public interface IOrderedColumn
	{
		#region prototypes
		string ColumnName { get; }

		ColumnOrdering Ordering { get; }
		#endregion
	}
	#endregion
}
