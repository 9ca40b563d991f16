/*
 * Adds nothing to NonTerminalNode and only gives this nonterminal its own node class.
 */
using ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes;

namespace ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes
{
	public class DeclareStatement : NonTerminalNode
	{
		public DeclareStatement(int nt, ITreeNode parent, int parentState, SqlGrammar grammar)
			: base(nt, parent, parentState, grammar)
		{
		}

	}
}
