/*
 * Builds a "#"-named table candidate for a select statement that names a table, and registers with
 * the enclosing Script as a runtime source. The candidate takes the parent SelectStatement rather
 * than a column list. It is rebuilt on every GetCandidate call.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Parser;
using ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes;

internal class SelectScriptedTableNode : NonTerminalNode, IRuntimeCandidateSource
{

	private ZalriLio.SqlPrompt.Parser.Parser_Candidates.ScriptedTableCandidate scriptedTable;

	public SelectScriptedTableNode(int nt, ITreeNode parent, int parentState, SqlGrammar grammar)
		: base(nt, parent, parentState, grammar)
	{
		var script = NodeProcessor.GetAncestorOfType<Script>(this);
		if (script != null)	{script.RegisterSource(this);}
	}

	public void BuildCandidate()
	{
		ITreeNode node = ChildByName("threetablenamecreate");
		if (node == null) return;

		// Only a node whose direct parent is a SelectStatement produces a candidate. Otherwise any
		// earlier result is kept.
		SelectStatement select = Parent as SelectStatement;
		if (select == null) return;

		ZalriLio.SqlPrompt.Parser.Parser_Candidates.ScriptedTableCandidate create =
			new ZalriLio.SqlPrompt.Parser.Parser_Candidates.ScriptedTableCandidate(node.LastChild.ToString(), select);
		scriptedTable = create;
	}

	public ICandidate GetCandidate()
	{
		BuildCandidate();
		// Names without a leading "#" give null, as in ScriptedTableCreateNode.
		if (scriptedTable != null && scriptedTable.Name.StartsWith("#"))
			return scriptedTable;
		return null;
	}
}
