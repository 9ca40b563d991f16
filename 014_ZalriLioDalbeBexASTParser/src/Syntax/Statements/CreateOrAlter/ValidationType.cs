/*
 * Aliases share values: WellformedXml is 4 and SchemaCollection is 6.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region ValidationType
	public enum ValidationType
	{
		Unknown,
		NotSpecified,
		None,
		Empty,
		WellFormedXml,
		ValidXml,
		ValidXmlWithSchemaCollection,
		// The names the folder reader uses.
		WellformedXml = WellFormedXml,
		SchemaCollection = ValidXmlWithSchemaCollection
	}
	#endregion
}
