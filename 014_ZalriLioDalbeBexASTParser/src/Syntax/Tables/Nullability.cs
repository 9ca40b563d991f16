using ZalriLio.DalbeBex.Logging;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Tables
{
	#region Nullability
	/// <summary>Signifies the nullness of a column.</summary>
	public enum Nullability
	{
		/// <summary>
		/// error in parsing - this info is not available
		/// </summary>
		Ambiguous,
		/// <summary>
		/// neither NULL nor NOT NULL were specified
		/// </summary>
		NotSpecified,
		/// <summary>
		/// NULL was specified
		/// </summary>
		Null,
		/// <summary>
		/// NOT NULL was specified
		/// </summary>
		NotNull,
		/// <summary>
		/// the nullness could not be told (the Nullability property never reports it)
		/// </summary>
		Unknown
	}
	#endregion
}
