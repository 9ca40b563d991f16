/*
 * Builds parse-tree leaves from lexer tokens: ConstructNode picks the leaf kind from the token id
 * and the parent node, and TerminalNode keeps the token's text, start, length and id. Plain
 * terminals offer their own text as a keyword completion only when no filter is given.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Parser.Parser_Candidates;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.SqlPrompt.Parser
{
    public class TerminalNode : NodeBase, ITerminalNode
    {
        private readonly int m_NodeType;
        protected string m_Text;

        protected TerminalNode(IToken<int, int> token, ITreeNode parent, int parentState, SqlGrammar grammar)
            : base(parent, parentState, grammar)
        {
            m_Text = token.Text;
            // Length is the end offset minus the start offset, so a token spanning 10 to 16 has
            // length 6.
            Length = token.End - token.Start;
            m_Start = token.Start;
            m_NodeType = token.TokenID;
        }

        public override int NodeType { get { return m_NodeType; } }

        public virtual IEnumerable<Pair<ICandidate, ContributionRank>> ContributeCandidates(string filter, SqlTree tree, bool caseSensitive)
        {
            // Means we're completing a set, so we don't want to include keywords.
            if (!string.IsNullOrEmpty(filter))
            {
                yield break; // we want to return nothing.
            }
            yield return new Pair<ICandidate, ContributionRank>(new KeywordCandidate(m_Text), ContributionRank.Regular);
        }

        public static TerminalNode ConstructNode(IToken<int, int> token, ITreeNode parent, int parentState, SqlGrammar grammar)
        {
            bool indexedBySameAsToken;
            // A true flag looks up the upper-cased text in the scalar function table, but only
            // under a scalarbuiltinfunctions or builtinfunction parent; a false flag always yields
            // an identifier bound to the table-valued function table.
            if (grammar.BuiltInIds.TryGetValue(token.TokenID, out indexedBySameAsToken))
            {
                if ((indexedBySameAsToken && (parent.IsNamed("scalarbuiltinfunctions") || parent.IsNamed("builtinfunction"))) ||
                   (!indexedBySameAsToken))
                {
                    return new IdentifierTerminalNode(token, parent, parentState, grammar)
                    {
                        Candidate = indexedBySameAsToken
                            ? grammar.BuiltInScalarFunctions.Find(token.Text.ToUpper())
                            : grammar.BuiltInTableValuedFunctions.Find(token.Text.ToUpper())
                    };
                }
            }
            // Also reached when a true flag's parent is neither built-in function node, so such a
            // token becomes a keyword, identifier, variable or special character like any other.
            if (grammar.Tokens.IsKeyword(token.TokenID))
            {
                return new KeywordTerminalNode(token, parent, parentState, grammar);
            }
            if (token.TokenID == (int)General.Id || token.TokenID == (int)General.Unreserved)
            {
                return new IdentifierTerminalNode(token, parent, parentState, grammar);
            }
            if (token.TokenID == (int)General.VarSymbol)
            {
                return new VariableNode(token, parent, parentState, grammar);
            }
            return new SpecialCharacterTerminalNode(token, parent, parentState, grammar);
        }

        public override string ToString()
        {
            return m_Text;
        }

        public override bool Equals(ITreeNode other)
        {
            var otherTerminalNode = other as TerminalNode;
            if (otherTerminalNode == null)
            {
                return false;
            }
            // Two terminal nodes are equal when their token ids match, whatever their text.
            return NodeType == other.NodeType;
        }
    }
}
