/*
 * Byte-sized durability: 0 is SchemaAndData and 1 is SchemaOnly; 0 is the default.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.General
{
	#region DurabilityTypes
	public enum DurabilityTypes : byte
	{
		SchemaAndData = 0, SchemaOnly = 1
	}
	#endregion
}
