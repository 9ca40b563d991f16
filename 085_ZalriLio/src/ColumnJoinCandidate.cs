/*
 * Builds a completion entry for a join condition between two columns, tagged with the join type
 * the caller supplies. The list shows a name made from each column's table type name and
 * completion name. The text actually inserted is built separately, with each column qualified by
 * the grammar's completer.
 */
using System;
using System.Drawing;

using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Format.Layout;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Options;

internal class ColumnJoinCandidate : CandidateBase
{
	private readonly IColumnCandidate m_left;
	private readonly IColumnCandidate m_right;
	private readonly SqlPromptObjectType m_type;

	public ColumnJoinCandidate(IColumnCandidate left, IColumnCandidate right, SqlPromptObjectType joinType) : base(GetName(left, right))
	{
		m_left = left;
		m_right = right;
		m_type = joinType;
	}

	private static string GetName(IColumnCandidate left, IColumnCandidate right)
	{
		// The casts throw if either owner is not an IDataType; owners with type names Orders and
		// Customers and columns CustomerId and Id give "Orders.CustomerId = Customers.Id".
		return String.Format("{0}.{1} = {2}.{3}", ((IDataType) left.TableOwner).TypeName, left.CompletionName,
			((IDataType) right.TableOwner).TypeName, right.CompletionName);
	}

	public override SqlPromptObjectType ObjectType
	{
		get
		{
			return m_type;
		}
	}

	public override Image GetImage()
	{
		// Every join type except JoinConditionOther gets the foreign-key icon.
		return m_type != SqlPromptObjectType.JoinConditionOther ? Icons.JoinConditionForeignKeyFullNormal : Icons.JoinConditionOtherNormal;
	}

	public override IndexedCompletionFragment GetCompletionFragment(IEngineOptions engineOptions, LayoutOptions layoutOptions, IBasicTreeNode node, int startIndex, int endIndex, IDatabaseCandidate defaultDatabase, string filter)
	{
		ISqlGrammar grammar = GetGrammar(node);
		// The inserted text does not reuse the display name, so its qualification follows the
		// engine options and default database.
		string left = grammar.Completer.CompleteQualifiedColumn(engineOptions, node, m_left, true, true, defaultDatabase);
		string right = grammar.Completer.CompleteQualifiedColumn(engineOptions, node, m_right, true, true, defaultDatabase);
		string text = String.Format("{0} = {1}", left, right);
		return new IndexedCompletionFragment(text, startIndex, endIndex);
	}
}
