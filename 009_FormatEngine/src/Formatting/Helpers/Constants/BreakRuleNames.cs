/*
 * String constants naming break rules, so that code referring to a rule by name uses the same
 * text.
 */
namespace Format.Engine.Formatting.Helpers.Constants
{
    internal static class BreakRuleNames
    {
        public const string Items = "Items";
        public const string Clause = "Clause";
        public const string ListFormatter_Items = "ListFormatter_Items";
        public const string ParenthesesFormatter_OpeningParenthesis = "ParenthesesFormatter_OpeningParenthesis";
    }
}
