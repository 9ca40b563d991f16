namespace ZalriLio.DalbeBex.ASTParser.Syntax
{
	#region ITop
	/// <summary>Interface for syntax elements which can have a Top expression</summary>
	public interface ITop
	{
		#region prototypes
		#region TopPart
		/// <summary>The <see cref="TopPart"/> instance of the TOP clause</summary>
		TopPart TopPart { get; }
		#endregion
		#endregion
	}
	#endregion
}
