/*
 * Turns a fragment, token, fragment list or stacked fragment into a start and end token and uses
 * that pair to index one shared AlignmentTrie. Adding rules returns a FluentRuleAdder built from
 * that trie entry, the range, the layout options and, for lists, an item count. Reading rules
 * wraps the same entry in a FluentRuleSet. Because the trie and the parent lookups share this
 * collector's FragmentStack, results depend on where the caller's traversal is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Alignment.Trie;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleCollection
{
	internal class RuleCollector : IRuleCollector
	{
		private readonly AlignmentTrie m_Alignments;
		private readonly LayoutOptions m_Options;

		public FragmentStack FragmentStack { get; }

		public RuleCollector(LayoutOptions options)
		{
			FragmentStack = new FragmentStack();
			// The trie receives the same FragmentStack instance that the property exposes.
			m_Alignments = new AlignmentTrie(FragmentStack);
			m_Options = options;
		}

		#region IRuleCollector

		public IFluentRuleAdder AddRuleFor(TSqlFragment fragment)
		{
			if (fragment == null)
			{
				throw new ArgumentNullException(nameof(fragment));
			}
			// Both ends count comment tokens, the first read forwards and the last read from the
			// reversed sequence, so a leading or trailing comment falls inside the range.
			var firstToken = fragment.GetTokens().FirstTokenOfAnyTypeIncludingComments;
			var lastToken = fragment.GetTokensReversed().FirstTokenOfAnyTypeIncludingComments;
			return AddRuleForInternal(new TokenRange(firstToken, lastToken));
		}

		public IFluentRuleAdder AddRuleFor(TSqlParserToken token)
		{
			if (token == null)
			{
				throw new ArgumentNullException(nameof(token));
			}
			return AddRuleForInternal(new TokenRange(token, token));
		}

		public IFluentRuleAdder AddRuleFor(TokenRange tokenRange)
		{
			return AddRuleForInternal(tokenRange);
		}

		public IFluentRuleAdder AddRuleFor<TFragment>(IList<TFragment> fragments) where TFragment : TSqlFragment
		{
			if (fragments == null)
			{
				throw new ArgumentNullException(nameof(fragments));
			}
			if (fragments.Count == 0)
			{
				throw new ArgumentException(@"Argument is empty collection", nameof(fragments));
			}
			var firstToken = fragments.GetTokens().FirstTokenOfAnyTypeIncludingComments;
			var lastToken = fragments.GetTokensReversed().FirstTokenOfAnyTypeIncludingComments;
			// For example, a list of three fragments passes 3 to the adder; the single-fragment
			// and token overloads pass null.
			return AddRuleForInternal(new TokenRange(firstToken, lastToken), fragments.Count);
		}

		public IFluentRuleAdder AddRuleForParent<TParentType>() where TParentType : TSqlFragment
		{
			// FirstOfType includes the top of the stack, so if the current fragment is of the type
			// it wins over enclosing fragments. The range then comes from AsTokenRange rather than
			// the comment-counting lookup used by AddRuleFor(fragment).
			var fragment = FragmentStack.FirstOfType<TParentType>();
			if (fragment == null)
			{
				throw new ArgumentException($@"Could not find parent of type {typeof(TParentType).Name}.");
			}
			var r = fragment.AsTokenRange();
			return AddRuleForInternal(r);
		}

		/// <summary>
		/// Every add overload ends here, and a missing range or a missing end throws before the
		/// trie is indexed.
		/// </summary>
		private IFluentRuleAdder AddRuleForInternal(TokenRange tokenRange, int? count = null)
		{
			if (tokenRange == null)
			{
				throw new ArgumentNullException(nameof(tokenRange));
			}
			if (tokenRange.Start == null)
			{
				throw new ArgumentNullException(@"Start");
			}
			if (tokenRange.End == null)
			{
				throw new ArgumentNullException(@"End");
			}
			// The same start and end pair indexes the trie in GetRulesFor, so rules added and read
			// for the same tokens meet at one entry.
			return new FluentRuleAdder(m_Options, m_Alignments[tokenRange.Start, tokenRange.End], tokenRange, count);
		}

		public IFluentRuleSet GetRulesFor(TSqlFragment fragment)
		{
			if (fragment == null)
			{
				throw new ArgumentNullException(nameof(fragment));
			}
			return new FluentRuleSet(m_Alignments[fragment.GetTokens().FirstTokenOfAnyTypeIncludingComments, fragment.GetTokensReversed().FirstTokenOfAnyTypeIncludingComments]);
		}

		public IFluentRuleSet GetRulesFor(TSqlParserToken token)
		{
			if (token == null)
			{
				throw new ArgumentNullException(nameof(token));
			}
			return new FluentRuleSet(m_Alignments[token, token]);
		}

		public IFluentRuleSet GetRulesFor(TokenRange tokenRange)
		{
			if (tokenRange == null)
			{
				throw new ArgumentNullException(nameof(tokenRange));
			}
			return new FluentRuleSet(m_Alignments[tokenRange.Start, tokenRange.End]);
		}

		public IFluentRuleSet GetRulesFor<TFragment>(IList<TFragment> fragments) where TFragment : TSqlFragment
		{
			if (fragments == null)
			{
				throw new ArgumentNullException(nameof(fragments));
			}
			if (fragments.Count == 0)
			{
				throw new ArgumentException(@"Argument is empty collection", nameof(fragments));
			}
			// The range runs from the first token of the first fragment to the last token of the
			// last fragment, both counting comments.
			return new FluentRuleSet(m_Alignments[fragments.First().GetTokens().FirstTokenOfAnyTypeIncludingComments, fragments.Last().GetTokensReversed().FirstTokenOfAnyTypeIncludingComments]);
		}

		public IFluentRuleSet GetRulesForParent<TParentType>() where TParentType : TSqlFragment
		{
			var fragment = FragmentStack.FirstOfType<TParentType>();
			if (fragment == null)
			{
				throw new ArgumentException($@"Could not find parent of type {typeof(TParentType)}");
			}
			// Goes through GetRulesFor(fragment), so this range counts comments, while
			// AddRuleForParent uses AsTokenRange.
			return GetRulesFor(fragment);
		}

		public IFluentRuleSet GetRulesForParent<TParentType1, TParentType2>() where TParentType1 : TSqlFragment where TParentType2 : TSqlFragment
		{
			var fragment = FragmentStack.FirstOfType<TParentType1, TParentType2>();
			if (fragment == null)
			{
				throw new ArgumentException($@"Could not find parent of type {typeof(TParentType1)} or {typeof(TParentType2)}");
			}
			return GetRulesFor(fragment);
		}

		/// <summary>
		/// A new provider is made on each call, sharing this collector's options and trie.
		/// </summary>
		public IAlignmentProvider GetAlignmentProvider(IList<TSqlParserToken> tokens) => new AlignmentProvider(m_Options, m_Alignments, tokens);

		#endregion
	}
}
