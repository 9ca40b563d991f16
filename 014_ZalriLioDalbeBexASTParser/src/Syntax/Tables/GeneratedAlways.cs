using ZalriLio.DalbeBex.Logging;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Tables
{
	/// <summary>
	/// What's an enum to do for a flag which can have 3 mutually exclusive values?
	/// </summary>
	public enum GeneratedAlways
	{
		/// <summary>
		/// None is zero; AsRowStart and AsRowEnd mark the GENERATED ALWAYS period columns.
		/// </summary>
		None,
		AsRowStart,
		AsRowEnd
	}
}
