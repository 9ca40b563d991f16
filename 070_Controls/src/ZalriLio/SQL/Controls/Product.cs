/*
 * Lists four named product identifiers plus an Unknown member.
 */
namespace ZalriLio.SQL.Controls
{
	public enum Product
	{
		DalbeBex,
		SQLDataCompare,
		DTSCompare,
		SQLPackager,
		Unknown
	}
}
