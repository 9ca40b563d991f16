/*
 * Names the two trigger pseudo-tables, inserted and deleted; Inserted is 0, the default.
 */
namespace ZalriLio.DalbeBex.ASTParser.Resolvers
{
	#region TriggerTableType
	public enum TriggerTableType
	{
		Inserted,
		Deleted
	}
	#endregion
}
