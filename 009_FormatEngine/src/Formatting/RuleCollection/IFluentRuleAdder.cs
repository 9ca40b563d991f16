using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleCollection
{
    /// <summary>
    /// Entry point of the fluent chain for one target; each method starts a different kind of rule
    /// on the same target.
    /// </summary>
    internal interface IFluentRuleAdder
    {
        /// <summary>
        /// Should be used to align the target token/fragments etc. to some offset
        /// </summary>
        /// <returns>The rules that have been added so far, and a method to chose the aligner to keep adding rules</returns>
        IFluentAligner WhichAligns();

        /// <summary>
        /// Should be used to break before/after the target token/fragment/etc. in a certain way
        /// </summary>
        /// <returns>The rules that have been added so far, the rules to adjust the method used to break, and a method to chose the breaker to keep adding rules</returns>
        IFluentBreakerWithoutBreakType WhichBreaks();

        /// <summary>
        /// Allows the chained creation of a vertical alignment region
        /// </summary>
        /// <returns>The rules that have been added so far, the rules to adjust the vertical alignment, and a method to chose the vertical aligner to keep adding rules</returns>
        IFluentVerticalAligner WhichVerticallyAligns();

        /// <summary>
        /// Allows the re-use of an already existing Breaker
        /// </summary>
        /// <returns>The rules that have been added so far</returns>
        IFluentBreaker CreateFromBreaker(IFluentBreaker breaker);

        /// <summary>
        /// Allows the swapping of the target fragment's tokens with those of the target fragment given
        /// </summary>
        /// <param name="otherToken">The token of the other fragment (as given in fragment stack)</param>
        void WhichIsSwappedWith(TSqlParserToken otherToken);
    }
}
