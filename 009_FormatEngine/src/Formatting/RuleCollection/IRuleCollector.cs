/*
 * Declares how rules are added and read: by a fragment, a token, a token range, a fragment list or
 * the nearest fragment of a given type on the stack. It also creates an alignment provider for a
 * token list and exposes the stack that the traversal keeps up to date.
 */
using System.Collections.Generic;
using Format.Engine.Formatting.Alignment;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleCollection
{
	internal interface IRuleCollector
	{
		IFluentRuleAdder AddRuleFor(TSqlFragment fragment);
		IFluentRuleAdder AddRuleFor(TSqlParserToken token);
		IFluentRuleAdder AddRuleFor(TokenRange tokenRange);
		IFluentRuleAdder AddRuleFor<TFragment>(IList<TFragment> fragments) where TFragment : TSqlFragment;
		/// <summary>
		/// The ForParent members throw when the stack holds no fragment of the requested type.
		/// </summary>
		IFluentRuleAdder AddRuleForParent<TParentType>() where TParentType : TSqlFragment;
		IFluentRuleSet GetRulesFor(TSqlFragment fragment);
		IFluentRuleSet GetRulesFor(TSqlParserToken token);
		IFluentRuleSet GetRulesFor(TokenRange tokenRange);
		IFluentRuleSet GetRulesFor<TFragment>(IList<TFragment> fragments) where TFragment : TSqlFragment;
		IFluentRuleSet GetRulesForParent<TParentType>() where TParentType : TSqlFragment;
		IFluentRuleSet GetRulesForParent<TParentType1, TParentType2>() where TParentType1 : TSqlFragment where TParentType2 : TSqlFragment;
		IAlignmentProvider GetAlignmentProvider(IList<TSqlParserToken> tokens);
		FragmentStack FragmentStack { get; }
	}
}
