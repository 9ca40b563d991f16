/*
 * Byte-sized compression setting with explicit values 0 to 4, so reordering the members does not
 * change any value.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.General
{
	#region DataCompression
	public enum DataCompressionValue : byte
	{
		None = 0, Row = 1, Page = 2, Columnstore = 3, ColumnstoreArchive = 4
	}
	#endregion
}
