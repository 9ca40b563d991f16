/*
 * Default is an alias of Auto (2), so both compare equal.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region FulltextChangeTracking
	public enum FulltextChangeTracking
	{
		Unknown,
		Manual,
		Auto,
		Off,
		OffNoPopulation,
		Default = Auto
	}
	#endregion
}
