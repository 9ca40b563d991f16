using ZalriLio.SQLPrompt.CommonUI.Help;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages
{
    /// <summary>
    /// Written from the callers (DefaultOptionsFormFactory, HelpContextId.OptionsAliases): the engine's alias options.
    /// </summary>
    public class AutoCompleteAliasesPage : CheckBoxOptionsPage
    {
        public AutoCompleteAliasesPage(AllOptions options) : base(options)
        {
            AddCheckBox("Assign aliases to tables and views", "Engine.AliasTableViewNames", o => o.Engine.AliasTableViewNames, (o, v) => o.Engine.AliasTableViewNames = v);
            AddCheckBox("Include AS in alias definitions", "Engine.IncludeAsInAliasDefinition", o => o.Engine.IncludeAsInAliasDefinition, (o, v) => o.Engine.IncludeAsInAliasDefinition = v);
            AddCheckBox("Capitalize generated aliases", "Engine.CapitaliseGeneratedAliases", o => o.Engine.CapitaliseGeneratedAliases, (o, v) => o.Engine.CapitaliseGeneratedAliases = v);
            AddCheckBox("Learn aliases as I type", "Engine.LearnAliasesAsIType", o => o.Engine.LearnAliasesAsIType, (o, v) => o.Engine.LearnAliasesAsIType = v);
            AddCheckBox("Learn aliases when I open files or paste text", "Engine.LearnAliasesWhenIOpenFilesOrPasteText", o => o.Engine.LearnAliasesWhenIOpenFilesOrPasteText, (o, v) => o.Engine.LearnAliasesWhenIOpenFilesOrPasteText = v);
        }

        public override string Title => "Aliases";

        public override HelpContextId HelpId => HelpContextId.OptionsAliases;
    }
}
