/*
 * Full-text index changes, from Enable (1) to ResumePopulation (12); Unknown is 0, the default.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	public enum FulltextIndexAlterationType
	{
		Unknown,
		Enable,
		Disable,
		SetChangeTracking,
		SetStoplist,
		SetSearchPropertyList,
		AddColumns,
		DropColumns,
		AlterColumn,
		StartPopulation,
		StopPopulation,
		PausePopulation,
		ResumePopulation
	}
}
