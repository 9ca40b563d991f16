/*
 * Three warning levels, numbered 0 to 2 and rising from Low to High.
 */
namespace ZalriLio.Oracle.SchemaCompare.Actions.Warnings
{
	public enum WarningSeverity
	{
		Low,
		Medium,
		High
	}
}
