using Format.Engine.Formatting.Options;

namespace Format.Engine.Loader
{
    /// <summary>
    /// Brings a style of any older OptionsVersion up to version 10 in place.
    /// </summary>
    internal class LayoutOptionsUpgrader
    {
        /// <summary>
        /// Steps are cumulative and run in order: a version 0 style passes through every block, so
        /// later blocks see values earlier blocks set. Reordering them changes results.
        /// </summary>
        public void DoUpgrade(LayoutOptions layoutOptions)
        {
            if (!(layoutOptions.OptionsVersion >= 1)) // zero based, so not >= 1 means 0, which we need to upgrade for the 1 update
            {
                if (layoutOptions.CommaAlignment == CommaAlignment.EndOfLine)
                {
                    layoutOptions.CommaAlignment = CommaAlignment.ToList; // from the time of implementing this change, commas should be placed nicely in a CTE column list
                }
                else
                {
                    // Styles that already used end-of-line commas are moved to list alignment
                    // instead of getting this flag.
                    layoutOptions.PlaceCommasBeforeListItems = true; // from the time of implementing this change, commas should not be in the way of parenthesised expressions in CTE column lists
                }
            }
            if (!(layoutOptions.OptionsVersion >= 2)) // zero based, so not >= 2 means 1, which we need to upgrade for the 2 update
            {
                if (layoutOptions.ParenthesisedExpressionAlignment == ParenthesisedExpressionAlignment.TabbedFromOpeningBracket || layoutOptions.ParenthesisedExpressionAlignment == ParenthesisedExpressionAlignment.Tabbed)
                {
                    layoutOptions.IndentParenthesisedExpression = true;
                }

                if (layoutOptions.CteContentsParenthesisedExpressionAlignment == ParenthesisedExpressionAlignment.TabbedFromOpeningBracket || layoutOptions.CteContentsParenthesisedExpressionAlignment == ParenthesisedExpressionAlignment.Tabbed)
                {
                    layoutOptions.IndentCteContents = true;
                }
            }
            if (!(layoutOptions.OptionsVersion >= 3)) // zero based, so not >= 3 means 2, which we need to upgrade for the 3 update
            {
                if (layoutOptions.ClosingParenthesisAlignment == ClosingParenthesisAlignment.EndOfLine)
                {
                    layoutOptions.ClosingParenthesisAlignment = ClosingParenthesisAlignment.ToClause;
                }
                else
                {
                    // Either the alignment is remapped from end-of-line or the new-line flag is
                    // set; never both.
                    layoutOptions.PlaceClosingParenthesisOnNewLine = true;
                }
            }
            if (!(layoutOptions.OptionsVersion >= 4)) // zero based, so not >= 4 means 3, which we need to upgrade for the 4 update
            {
                // Any break type other than Never becomes ChopAlways, e.g. ChopIfLong turns into
                // ChopAlways.
                if (layoutOptions.OpeningParenthesisBreakType != BreakType.Never)
                {
                    layoutOptions.OpeningParenthesisBreakType = BreakType.ChopAlways;
                }
                if (layoutOptions.CteColumnsOpeningParenthesisBreakType != BreakType.Never)
                {
                    layoutOptions.CteColumnsOpeningParenthesisBreakType = BreakType.ChopAlways;
                }
                if (layoutOptions.CteContentsOpeningParenthesisBreakType != BreakType.Never)
                {
                    layoutOptions.CteContentsOpeningParenthesisBreakType = BreakType.ChopAlways;
                }
                if (layoutOptions.InValuesOpeningParenthesisBreakType != BreakType.Never)
                {
                    layoutOptions.InValuesOpeningParenthesisBreakType = BreakType.ChopAlways;
                }
            }
            if (!(layoutOptions.OptionsVersion >= 5)) // zero based, so not >= 5 means 4, which we need to upgrade for the 5 update
            {
                if (layoutOptions.ClosingParenthesisAlignment == ClosingParenthesisAlignment.ToContents)
                {
                    // Relies on IndentParenthesisedExpression, which the version 2 block may have
                    // just set.
                    layoutOptions.ClosingParenthesisAlignment = layoutOptions.IndentParenthesisedExpression ? ClosingParenthesisAlignment.Tabbed : ClosingParenthesisAlignment.ToClause;
                }
            }
            if (!(layoutOptions.OptionsVersion >= 6)) // zero based, so not >= 6 means 5, which we need to upgrade for the 6 update
            {
                if (layoutOptions.VerticallyAlignJoinConditionWithJoinTable)
                {
                    layoutOptions.JoinOnConditionAlignment = JoinOnConditionAlignment.ToJoinTable;
                }
            }
            if (!(layoutOptions.OptionsVersion >= 7)) // zero based, so not >= 7 means 6, which we need to upgrade for the 7 update
            {
                if (layoutOptions.JoinBreakType == BreakType.ChopIfLong)
                {
                    layoutOptions.JoinBreakType = BreakType.ChopAlways;
                }
                if (layoutOptions.JoinConditionBreakType == BreakType.ChopIfLong)
                {
                    layoutOptions.JoinConditionBreakType = BreakType.ChopAlways;
                }
            }
            if (!(layoutOptions.OptionsVersion >= 8)) // zero based, so not >= 8 means 7, which we need to upgrade for the 8 update
            {
                // This block sees the ChopAlways values the version 7 block produced from
                // ChopIfLong.
                if (layoutOptions.JoinConditionBreakType == BreakType.ChopAlways)
                {
                    layoutOptions.PlaceJoinOnKeywordOnANewLine = true;
                    layoutOptions.JoinConditionBreakType = BreakType.Never;
                }
            }
            // Creating tables without a break before the first item maps to Never for the first
            // definition.
            if (!(layoutOptions.OptionsVersion >= 9))
            {
                if (!layoutOptions.CreateTableBreakBeforeFirstListItem)
                {
                    layoutOptions.FirstCreateAlterDefintionBreakType = BreakType.Never;
                }
            }
            if (!(layoutOptions.OptionsVersion >= 10)) // zero based, so not >= 10 means 9, which we need to upgrade for the 10 update
            {
                // Copies the global first-item break type into each clause, then clears the flag
                // so the copy is not applied twice.
                if (layoutOptions.UseGlobalListOptionsForDmlStatements)
                {
                    layoutOptions.FromClauseFirstItemBreakType = layoutOptions.FirstListItemBreakType;
                    layoutOptions.WhereClauseFirstItemBreakType = layoutOptions.FirstListItemBreakType;
                    layoutOptions.GroupByOrderByFirstItemBreakType = layoutOptions.FirstListItemBreakType;
                    layoutOptions.UseGlobalListOptionsForDmlStatements = false;
                }
            }
            // Set unconditionally, so running the upgrader again on the result does nothing.
            layoutOptions.OptionsVersion = 10;
        }
    }
}
