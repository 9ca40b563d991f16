using ZalriLio.SQLPrompt.CommonUI.Help;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages
{
    /// <summary>
    /// Written from the callers (DefaultOptionsFormFactory, HelpContextId.OptionsJoinConditions): the engine's join-condition options.
    /// </summary>
    public class SuggestionsJoinsPage : CheckBoxOptionsPage
    {
        public SuggestionsJoinsPage(AllOptions options) : base(options)
        {
            AddCheckBox("Include partial foreign key join conditions", "Engine.IncludePartialFKJoinConditions", o => o.Engine.IncludePartialFKJoinConditions, (o, v) => o.Engine.IncludePartialFKJoinConditions = v);
            AddCheckBox("Always include join conditions matched by column name", "Engine.AlwaysIncludeNameMatchedJoinConditions", o => o.Engine.AlwaysIncludeNameMatchedJoinConditions, (o, v) => o.Engine.AlwaysIncludeNameMatchedJoinConditions = v);
            AddCheckBox("Always include join conditions matched by column type", "Engine.AlwaysIncludeTypeMatchedJoinConditions", o => o.Engine.AlwaysIncludeTypeMatchedJoinConditions, (o, v) => o.Engine.AlwaysIncludeTypeMatchedJoinConditions = v);
            AddCheckBox("Suggest join conditions for non-consecutive tables", "Engine.SuggestNonConsecutiveJoinConditions", o => o.Engine.SuggestNonConsecutiveJoinConditions, (o, v) => o.Engine.SuggestNonConsecutiveJoinConditions = v);
        }

        public override string Title => "Join conditions";

        public override HelpContextId HelpId => HelpContextId.OptionsJoinConditions;
    }
}
