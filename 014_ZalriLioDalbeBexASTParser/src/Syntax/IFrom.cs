namespace ZalriLio.DalbeBex.ASTParser.Syntax
{
	#region IFrom
	/// <summary>
	/// Interface for classes exposing a <see cref="FromPart"/> instance
	/// </summary>
	public interface IFrom
	{
		#region prototypes
		#region FromPart
		/// <summary>
		/// the <see cref="FromPart"/> instance
		/// </summary>
		FromPart FromPart { get; }
		#endregion
		#endregion
	}
	#endregion
}
