using ZalriLio.SQLPrompt.CommonUI.Help;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages
{
    /// <summary>
    /// Written from the callers (DefaultOptionsFormFactory's first "Suggestions" page, HelpContextId.OptionsBehavior):
    /// how suggestions behave, over the UI and engine options of that name.
    /// </summary>
    public class MainPage : CheckBoxOptionsPage
    {
        public MainPage(AllOptions options) : base(options)
        {
            AddCheckBox("Enable suggestions", "UI.SuggestionsEnabled", o => o.UI.SuggestionsEnabled, (o, v) => o.UI.SuggestionsEnabled = v);
            AddCheckBox("Show suggestions automatically", "Engine.AutoPopupEnabled", o => o.Engine.AutoPopupEnabled, (o, v) => o.Engine.AutoPopupEnabled = v);
            AddCheckBox("Filter suggestions case-sensitively", "Engine.UseCaseSensitiveCandidateFiltering", o => o.Engine.UseCaseSensitiveCandidateFiltering, (o, v) => o.Engine.UseCaseSensitiveCandidateFiltering = v);
            AddCheckBox("Prefer exact matches", "Engine.PreferExactMatches", o => o.Engine.PreferExactMatches, (o, v) => o.Engine.PreferExactMatches = v);
            AddCheckBox("Show system objects", "Engine.ShowSystemObjects", o => o.Engine.ShowSystemObjects, (o, v) => o.Engine.ShowSystemObjects = v);
            AddCheckBox("Show object definitions", "UI.ShowSchemaPanel", o => o.UI.ShowSchemaPanel, (o, v) => o.UI.ShowSchemaPanel = v);
        }

        public override string Title => "Behavior";

        public override HelpContextId HelpId => HelpContextId.OptionsBehavior;
    }
}
