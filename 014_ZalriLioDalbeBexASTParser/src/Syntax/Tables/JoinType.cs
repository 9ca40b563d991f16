/*
 * NoJoin is 0, the default, with Unknown at 1 and the join kinds after it.
 */
using ZalriLio.DalbeBex.Logging;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Tables
{
	#region JoinType
	public enum JoinType
	{
		NoJoin,
		Unknown,
		CrossJoin,
		CrossApply,
		OuterApply,
		LeftOuterJoin,
		RightOuterJoin,
		FullOuterJoin,
		InnerJoin
	}
	#endregion
}
