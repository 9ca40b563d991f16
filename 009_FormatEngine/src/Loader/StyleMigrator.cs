/*
 * Maps the settings of an old V1 ILayoutOptions onto the V2 LayoutOptions type. The result starts
 * from a default style read from an embedded resource. Only settings that have an old counterpart
 * are overwritten, so every other V2 setting keeps that default's value. Two private extension
 * methods translate the old casing and tab enums, and each falls back to a neutral value for any
 * member it does not list.
 */
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Text;
using Format.Engine.Formatting.Options;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace Format.Engine.Loader
{
    public static class StyleMigrator
    {
        /// <summary>
        /// Maps each old casing value to its matching Casing; for example, ForceUpperCamelCase
        /// gives UpperCamelCase. Any value outside the five listed cases becomes LeaveAsIs instead
        /// of throwing.
        /// </summary>
        private static Casing ToNewCasingBehaviour(this AutoCasingBehaviour autoCasing)
        {
            switch (autoCasing)
            {
                case AutoCasingBehaviour.None:
                    return Casing.LeaveAsIs;
                case AutoCasingBehaviour.ForceLowerCase:
                    return Casing.Lowercase;
                case AutoCasingBehaviour.ForceUpperCase:
                    return Casing.Uppercase;
                case AutoCasingBehaviour.ForceLowerCamelCase:
                    return Casing.LowerCamelCase;
                case AutoCasingBehaviour.ForceUpperCamelCase:
                    return Casing.UpperCamelCase;
                default:
                    return Casing.LeaveAsIs;
            }
        }

        /// <summary>
        /// Any old value that is not listed falls back to OnlySpaces.
        /// </summary>
        private static TabBehaviour ToTabBehaviour(this TabIndentingBehaviour tabIndentingBehaviour)
        {
            switch (tabIndentingBehaviour)
            {
                case TabIndentingBehaviour.UseOnlySpaces:
                    return TabBehaviour.OnlySpaces;
                case TabIndentingBehaviour.UseOnlyTabs:
                    return TabBehaviour.OnlyTabs;
                case TabIndentingBehaviour.UseTabsWherePossible:
                    return TabBehaviour.TabsWherePossible;
                default:
                    return TabBehaviour.OnlySpaces;
            }
        }

        /// <summary>
        /// Builds the starting V2 style from the OldStyle resource set. Single() needs the set to
        /// hold exactly one entry and throws otherwise. That entry's value is read as bytes,
        /// decoded as UTF-8 and parsed by StylesManager.ReadFromString.
        /// </summary>
        private static LayoutOptions GetOldStyleDefault()
        {
            // tryParents is false, so only the invariant-culture set is used and parent cultures
            // are not searched.
            var rs = OldStyle.ResourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, false);
            var bytes = rs
                .OfType<DictionaryEntry>()
                .Select(x => x.Value as byte[])
                .Single()
                ;

            var layoutOptions = StylesManager.ReadFromString(Encoding.UTF8.GetString(bytes));
            return layoutOptions;
        }

        public static LayoutOptions MigrateV1OptionsToV2(ILayoutOptions oldOptions, string styleName)
        {
            var newLayoutOptions = GetOldStyleDefault();
            newLayoutOptions.Name = styleName;

            // From GeneralPage
            newLayoutOptions.SpacesOrTabs = ToTabBehaviour(oldOptions.TabIndentingBehaviour);
            newLayoutOptions.NumberOfSpacesInTab = oldOptions.IndentationAmount;
            newLayoutOptions.WrapLongLines = oldOptions.Wrap;
            newLayoutOptions.WrapColumn = oldOptions.WrapWidth;

            // From ListsPage
            newLayoutOptions.FirstListItemBreakType = oldOptions.FirstColumnOnNewline ? BreakType.ChopAlways : BreakType.Never;
            // The old flag is inverted here: ColumnsOnSingleLine true gives Never, with no breaks
            // between items, and false gives ChopAlways.
            newLayoutOptions.SubsequentListItemsBreakType = oldOptions.ColumnsOnSingleLine ? BreakType.Never : BreakType.ChopAlways;
            newLayoutOptions.PlaceCommasBeforeListItems = oldOptions.CommasAtStart;
            newLayoutOptions.SpacesAroundCommas = new BeforeAndAfter(
                oldOptions.MultilineSpacesBeforeCommas,
                newLayoutOptions.SpacesAroundCommas.After // Just keep the old 'after' setting from the default
                );
            // When the flag is false, CommaAlignment keeps the default style's value.
            if (oldOptions.MultilineAlignCommasWithStatements)
            {
                newLayoutOptions.CommaAlignment = CommaAlignment.ToStatement;
            }

            newLayoutOptions.PlaceClosingParenthesisOnNewLine = oldOptions.QueryNewlineBeforeCloseBracket;
            // Set to ToOpeningBracket for every migrated style, whatever the old options say.
            newLayoutOptions.ClosingParenthesisAlignment = ClosingParenthesisAlignment.ToOpeningBracket;
            // Either old flag is enough to chop. For example, QueryNewlineAfterOpenBracket false
            // with OpenBracketsOnNewline true still gives ChopAlways.
            newLayoutOptions.ParenthesisedExpressionBreakType = oldOptions.QueryNewlineAfterOpenBracket || oldOptions.OpenBracketsOnNewline ? BreakType.ChopAlways : BreakType.Never;
            newLayoutOptions.IndentParenthesisedExpression = oldOptions.IndentWithExpressionBrackets;
            newLayoutOptions.SpacesAroundParenthesesContents = new BeforeAndAfter(oldOptions.SpacesAfterBrackets);

            // From CasingPage
            newLayoutOptions.ReservedKeywordsCasing = oldOptions.ReservedWordsCasing.ToNewCasingBehaviour();
            newLayoutOptions.BuiltInFunctionCasing = oldOptions.BuiltInFunctionCasing.ToNewCasingBehaviour();
            newLayoutOptions.BuiltInDataTypeCasing = oldOptions.BuiltInDataTypeCasing.ToNewCasingBehaviour();
            newLayoutOptions.GlobalVariablesCasing = oldOptions.GlobalVariableCasing.ToNewCasingBehaviour();
            newLayoutOptions.UseObjectDefinitionCase = oldOptions.UseObjectDefinitionCase;

            // From GeneralSqlFormattingPage
            if (oldOptions.AlignSelectWithInsert)
            {
                // Only a true flag changes ClauseAlignment; false leaves the default's value.
                newLayoutOptions.ClauseAlignment = ClauseAlignment.ToStatement;
            }
            newLayoutOptions.CollapseShortSubqueries = oldOptions.CompactShortStatements;
            newLayoutOptions.CollapseIfShortSubqueryCharacterCount = oldOptions.ShortLength;

            // From CreateTableFormattingPage
            newLayoutOptions.OverrideParenthesesOptionsForCreateAlterStatements = true;
            // The override flag above is switched on unconditionally. The create/alter parenthesis
            // values here come from the old create-table options.
            newLayoutOptions.CreateAlterOpeningParenthesisBreakType = oldOptions.ParameterBracketOnNewline ? BreakType.ChopAlways : BreakType.Never;
            // Maps the old flag onto a ClauseAlignment: true gives Tabbed and false gives
            // AsPartOfList.
            newLayoutOptions.CreateAlterOpeningParenthesisAlignment = oldOptions.CreateBracketsAtStartOfLines ? ClauseAlignment.Tabbed : ClauseAlignment.AsPartOfList;
            newLayoutOptions.CreateAlterPlaceClosingParenthesisOnNewLine = oldOptions.CloseParameterBracketOnNewline;
            newLayoutOptions.CreateAlterClosingParenthesisAlignment = ClosingParenthesisAlignment.ToOpeningBracket;
            newLayoutOptions.FirstCreateAlterDefintionBreakType = oldOptions.FirstParameterDefinitionOnNewLine ? BreakType.ChopAlways : BreakType.Never;
            // Inverted: DoNotIndentProcedureContents true turns IndentDdlClauses off.
            newLayoutOptions.IndentDdlClauses = !oldOptions.DoNotIndentProcedureContents;
            newLayoutOptions.IndentBeginEndKeywords = oldOptions.IndentBeginToken;

            // From JoinsFormattingPage
            if (oldOptions.AlignJoinsWithFrom)
            {
                newLayoutOptions.JoinClauseAlignment = ClauseAlignment.ToStatement;
            }

            newLayoutOptions.PlaceJoinOnKeywordOnANewLine = oldOptions.JoinConditionsOnNewline;
            // As with the join clause above, a false flag leaves JoinOnAlignment at the default's
            // value.
            if (oldOptions.AlignConditionsWithJoins)
            {
                newLayoutOptions.JoinOnAlignment = JoinOnAlignment.ToJoin;
            }

            // From WhereFormattingPage
            newLayoutOptions.BooleanOperatorBreakType = oldOptions.OperatorsOnNewline ? BreakType.ChopAlways : BreakType.Never;
            newLayoutOptions.PreferBreakBeforeConditionOperator = oldOptions.OperatorsAtStartOfLine;
            newLayoutOptions.SpacesAroundComparisonOperators = new BeforeAndAfter(oldOptions.SpacesAroundComparisons);
            newLayoutOptions.SpacesAroundArithmeticOperators = new BeforeAndAfter(oldOptions.SpacesAroundOperators);

            return newLayoutOptions;
        }
    }
}
