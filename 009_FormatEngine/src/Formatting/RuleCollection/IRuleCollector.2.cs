/*
 * Entry point for attaching formatting rules: AddRuleFor starts a fluent chain for a token, token
 * range, fragment, fragment list or nearest parent of a given type, and GetRulesFor returns the
 * named breakers and vertical aligners for the same target. A name lookup returns null when
 * nothing was added under that name, so a rule must be added and named before another rule reads
 * it.
 */
using Format.Engine.Formatting.Alignment;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System.Collections.Generic;

namespace Format.Engine.Formatting.RuleCollection
{
    internal interface IRuleCollector
    {
        FragmentStack FragmentStack { get; }
        IFluentRuleAdder AddRuleFor(TSqlParserToken token);
        IFluentRuleAdder AddRuleFor(TokenRange tokenRange);
        IFluentRuleAdder AddRuleFor<TFragment>(IList<TFragment> fragments) where TFragment : TSqlFragment;

        IFluentRuleSet GetRulesFor(TSqlFragment fragment);
        IFluentRuleSet GetRulesFor(TSqlParserToken token);
        IFluentRuleSet GetRulesFor(TokenRange tokenRange);
        IFluentRuleSet GetRulesFor<TFragment>(IList<TFragment> fragments) where TFragment : TSqlFragment;

        IFluentRuleAdder AddRuleFor(TSqlFragment fragment);
        IFluentRuleAdder AddRuleForParent<TParentType>() where TParentType : TSqlFragment;
        IFluentRuleSet GetRulesForParent<TParentType>() where TParentType : TSqlFragment;

        IFluentRuleSet GetRulesForParent<TParentType1, TParentType2>()
            where TParentType1 : TSqlFragment
            where TParentType2 : TSqlFragment;
    }
}
