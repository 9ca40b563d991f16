/*
 * Exposes two integer bounds, TreeStart and TreeEnd, for a node built by the parser.
 */
using ZalriLio.DalbeBex.Logging;

namespace ZalriLio.DalbeBex.ASTParser.Interfaces
{
	public interface IParserNode
	{
		int TreeStart { get; }
		int TreeEnd { get; }
	}
}
