/*
 * NotSpecified is 0, the default; Unknown comes last at 3.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region PartitionRangeType
	public enum PartitionRangeType
	{
		NotSpecified,
		Left,
		Right,
		Unknown
	}
	#endregion
}
