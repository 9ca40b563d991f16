/*
 * Merges several column join pairs into one suggestion whose name and inserted text both join the
 * pairs with " AND ". The name is built once from each pair's CompletionName in the constructor.
 * The completion fragment is rebuilt on each request from each pair's own fragment.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Format.Layout;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Options;

internal class JoinConditionCandidate : CandidateBase
{
	private readonly IList<ColumnJoinCandidate> simpleJoins;

	public JoinConditionCandidate(IList<ColumnJoinCandidate> simpleJoins)
		: base(GetName(simpleJoins))
	{
		this.simpleJoins = simpleJoins;
	}

	/// <summary>
	/// Puts the separator only between items. Pairs named x and y give "x AND y", one pair gives
	/// its name alone, and an empty list gives an empty string.
	/// </summary>
	private static string GetName(IList<ColumnJoinCandidate> simpleJoins)
	{
		var builder = new StringBuilder();
		for (var i = 0; i < simpleJoins.Count; ++i)
		{
			if (i != 0)
			{
				builder.Append(" AND ");
			}
			builder.Append(simpleJoins[i].CompletionName);
		}
		return builder.ToString();
	}

	public override SqlPromptObjectType ObjectType
	{
		get { return SqlPromptObjectType.ForeignKeyJoinSuggestion; }
	}

	public override Image GetImage()
	{
		return Icons.JoinConditionForeignKeyFullNormal;
	}

	/// <summary>
	/// Each pair's fragment is computed over the same startIndex and endIndex, but only its text is
	/// kept. The combined text then replaces that range once.
	/// </summary>
	public override IndexedCompletionFragment GetCompletionFragment(IEngineOptions engineOptions, LayoutOptions layoutOptions, IBasicTreeNode node, int startIndex, int endIndex, IDatabaseCandidate defaultDatabase, string filter)
	{
		var builder = new StringBuilder();
		for (var i = 0; i < simpleJoins.Count; ++i)
		{
			if (i != 0)
			{
				builder.Append(" AND ");
			}
			builder.Append(simpleJoins[i].GetCompletionFragment(engineOptions, layoutOptions, node, startIndex, endIndex, defaultDatabase, filter).Fragment);
		}
		return new IndexedCompletionFragment(builder.ToString(), startIndex, endIndex);
	}
}
