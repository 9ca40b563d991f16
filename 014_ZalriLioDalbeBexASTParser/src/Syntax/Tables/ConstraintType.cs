/*
 * Constraint kinds, including column traits such as Identity and NotNull; Unknown is 0.
 */
using ZalriLio.DalbeBex.Logging;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Tables
{
	#region ConstraintType
	public enum ConstraintType
	{
		Unknown,
		PrimaryKey,
		ForeignKey,
		Unique,
		Check,
		Default,
		Identity,
		NotNull,
		Null,
		Persisted
	}
	#endregion
}
