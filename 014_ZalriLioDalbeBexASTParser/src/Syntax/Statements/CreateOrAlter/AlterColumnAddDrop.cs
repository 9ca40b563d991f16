/*
 * Attributes that an ALTER COLUMN add or drop can name; Unknown is 0, the default.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region AlterColumnAddDrop
	public enum AlterColumnAddDrop
	{
		Unknown,
		RowGuidCol,
		Persisted,
		NotForReplication,
		Sparse,
		DataMask,
		Hidden
	}
	#endregion
}
