/*
 * Parse-tree node for a nonterminal that adds nothing to the base NonTerminalNode behaviour.
 */
using ZalriLio.SqlPrompt.Parser;

internal class GenericNonTerminalNode : NonTerminalNode
{
    public GenericNonTerminalNode(int nt, ITreeNode parent, int parentState, SqlGrammar grammar)
        : base(nt, parent, parentState, grammar)
    {
    }
}
