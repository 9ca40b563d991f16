/*
 * Splits a dotted identifier into its parts. When the parent grammar primitive is a placeholder,
 * it yields one DatabaseObjectPlaceholderCandidate per allowed object type. Every instance is
 * added to the static ids list when constructed.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes;

namespace ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes
{
	public class GenericIdentifier : NonTerminalNode
	{
		public static IList<GenericIdentifier> ids = new List<GenericIdentifier>();
		public IList<String> id;

		public GenericIdentifier(int nt, ITreeNode parent, int parentState, SqlGrammar grammar)
			: base(nt, parent, parentState, grammar)
		{
			ids.Add(this);
		}

		/// <summary>
		/// Walking "a..b" gives "a". The first dot adds nothing, because an identifier preceded it.
		/// The second dot adds "", then "b" follows, so the result is ["a","","b"]. A leading ".b"
		/// gives ["","b"].
		/// </summary>
		public void InitId()
		{
			id = new List<string>();
			ITreeNode Node = LastChild;
			bool periodFound = false;
			for(; Node != null; Node = Node.Sibling)
			{
				if (Node.NodeType == NodeTypes.Dot)
				{
					if (!periodFound)
						id.Add("");
					periodFound = false;
				}
				else if (Node.NodeType == NodeTypes.Identifier)
				{
					id.Add(Node.ToString());
					periodFound = true;
				}
			}
		}

		public IEnumerable<ICandidate> Placeholders
		{
			get
			{
				NonTerminalNode parent = Parent as NonTerminalNode;
				if (parent != null && parent.GrammarPrimitive.IsPlaceholder)
				{
					InitId();
					QualifiedIdentifier qi = new QualifiedIdentifier("", "", "", "", "");
					// Parts fill the qualified identifier from IdLevel downward. With IdLevel 2
					// and parts ["a","b"], index 2 gets "a" and index 1 gets "b". Parts beyond
					// index 0 are dropped.
					int idIndex = parent.GrammarPrimitive.IdLevel;
					int listIndex = 0;
					while (idIndex >= 0 && listIndex < id.Count)
					{
						qi[idIndex] = id[listIndex];
						--idIndex;
						++listIndex;
					}
					// The parts are re-read on every enumeration. One candidate is yielded per
					// object type, all sharing the same qualified identifier.
					foreach (SqlPromptObjectType type in parent.GrammarPrimitive.ObjectTypes)
					{
						yield return new DatabaseObjectPlaceholderCandidate(qi, type);
					}
				}
			}
		}

	}
}
