/*
 * Builds an autocomplete table candidate from a CREATE-style parse subtree in a script, and offers
 * it only when the table name starts with "#". The constructor registers the node with its
 * enclosing Script as a runtime candidate source. Each GetCandidate call rebuilds the candidate
 * from the current subtree. Columns come from the createtablecontent sibling chain and get
 * descending indexes.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Parser;
using ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes;

internal class ScriptedTableCreateNode : NonTerminalNode, IRuntimeCandidateSource
{

	private ICandidate scriptedTable;

	public ScriptedTableCreateNode(int nt, ITreeNode parent, int parentState, SqlGrammar grammar)
		: base(nt, parent, parentState, grammar)
	{
		var script = NodeProcessor.GetAncestorOfType<Script>(this);
		if (script != null)	{script.RegisterSource(this);}
	}

	public void BuildCandidate()
	{
		ITreeNode node = ChildByName("threetablenamecreate");
		if (node == null) return;

		ZalriLio.SqlPrompt.Parser.Parser_Candidates.ScriptedTableCandidate create =
			new ZalriLio.SqlPrompt.Parser.Parser_Candidates.ScriptedTableCandidate(node.LastChild.ToString());
		// Column indexes start at short.MaxValue and count down. The first column gets 32767, the
		// second 32766, and so on, so declaration order is kept as descending values.
		short i = short.MaxValue;

		// The loop walks the sibling chain and stops at the first sibling not named
		// createtablecontent.
		for (ITreeNode content = ChildByName("createtablecontent"); content != null && content.IsNamed("createtablecontent"); content = content.Sibling)
		{
			if (content.LastChild.IsNamed("createcolumnorcomputedcolumn"))
			{
				// The column name is the leftmost sibling of the column definition's last child.
				// Items whose name is not an identifier node are skipped and use no index.
				IdentifierTerminalNode nameNode = NodeProcessor.LeftMostSibling(content.LastChild.LastChild) as IdentifierTerminalNode;
				if (nameNode != null)
				{
					ScalarDataTypeNode dataTypeNode = content.LastChild.ChildByName("scalardatatype") as ScalarDataTypeNode;
					short length = 0;
					// When there is no scalardatatype child, the column gets a null data type and
					// length 0.
					IScalarDataType dataType = dataTypeNode != null ? dataTypeNode.GetDataType(out length) as IScalarDataType : null;
					create.AddColumn(new ZalriLio.SqlPrompt.Parser.Parser_Candidates.ScriptedColumnCandidate(nameNode.ToString(), i--, create, dataType, length));
				}
			}
			// This skips the comma between items, so the loop's Sibling step lands on the next
			// content node. For content, comma, content, the cursor moves onto the comma and then
			// advances to the second content.
			if (content.Sibling != null && content.Sibling.NodeType == NodeTypes.Comma)
				content = content.Sibling;
		}
		scriptedTable = create;
	}

	public ICandidate GetCandidate()
	{
		// The candidate is rebuilt on every call. If the name node is missing, BuildCandidate
		// returns early and keeps any earlier result.
		BuildCandidate();
		// A name like "#tmp" is returned, while "dbo.t" gives null.
		if (scriptedTable != null && scriptedTable.Name.StartsWith("#"))
			return scriptedTable;
		return null;
	}
}
