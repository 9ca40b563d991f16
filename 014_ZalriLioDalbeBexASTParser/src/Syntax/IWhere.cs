namespace ZalriLio.DalbeBex.ASTParser.Syntax
{
	#region IWhere
	/// <summary>Interface for classes exposing a WHERE clause</summary>
	public interface IWhere
	{
		#region prototypes
		#region WherePart
		/// <summary>The <see cref="SearchCondition"/> instance of the WHERE clause</summary>
		SearchCondition WherePart { get; }
		#endregion
		#endregion
	}
	#endregion
}
