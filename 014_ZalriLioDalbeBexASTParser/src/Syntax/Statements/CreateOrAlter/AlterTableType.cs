/*
 * Kind of ALTER TABLE action. Unknown is 0, the default, and the others run from Add (1) to
 * RemoteDataArchive (11).
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region AlterType
	public enum AlterTableType
	{
		Unknown,
		Add,
		Drop,
		AlterColumn,
		Constraint,
		Switch,
		Trigger,
		ChangeTracking,
		FiletableNamespace,
		Set,
		Rebuild,
		RemoteDataArchive
	}
	#endregion
}
