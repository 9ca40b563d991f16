/*
 * XML index kinds; Unknown is 0, and the secondary kinds follow Primary.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region XmlIndexType
	public enum XmlIndexType
	{
		Unknown,
		Primary,
		Secondary,
		SecondaryForValue,
		SecondaryForPath,
		SecondaryForProperty,
		SecondarySelective
	}
	#endregion
}
