/*
 * Turns one column definition of a declared table type into a ScriptedColumnCandidate owned by the
 * given table. The column name is the leftmost sibling of the scalardatatype node. The index is 0,
 * which DeclaredItem then overwrites.
 */
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes;

namespace ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes
{
	public class DeclareColumnDefinitionNode : NonTerminalNode
	{
		public DeclareColumnDefinitionNode(int nt, ITreeNode parent, int parentState, SqlGrammar grammar)
			: base(nt, parent, parentState, grammar)
		{
		}

		public Parser_Candidates.ScriptedColumnCandidate GetColumn(ITableDataType owner)
		{
			// At least two children are needed. Otherwise, or without a scalardatatype child, null
			// is returned.
			if (LastChild == null || LastChild.Sibling == null) return null;
			ScalarDataTypeNode dataTypeNode = ChildByName("scalardatatype") as ScalarDataTypeNode;
			if (dataTypeNode == null) return null;
			// The starting value is always replaced, because GetDataType must assign its out
			// argument.
			short lenth = -1;
			IDataType type = dataTypeNode.GetDataType(out lenth);
			ITreeNode nameNode = NodeProcessor.LeftMostSibling(dataTypeNode);
			return new Parser_Candidates.ScriptedColumnCandidate(nameNode.ToString(), 0, owner, type as IScalarDataType, lenth);
		}
	}
}
