/*
 * Exposes one Element, Output, for syntax nodes that carry one.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax
{
	public interface IOutput
	{
		#region prototypes
		#region Output
		Element Output { get; }
		#endregion
		#endregion
	}

}
