using ZalriLio.SQLPrompt.CommonUI.Help;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages
{
    /// <summary>
    /// Written from the callers (DefaultOptionsFormFactory, HelpContextId.OptionsQualification): how inserted names are qualified.
    /// </summary>
    public class AutoCompleteQualificationPage : CheckBoxOptionsPage
    {
        public AutoCompleteQualificationPage(AllOptions options) : base(options)
        {
            AddCheckBox("Qualify object names with their schema", "Engine.QualifyObjectNames", o => o.Engine.QualifyObjectNames, (o, v) => o.Engine.QualifyObjectNames = v);
            AddCheckBox("Qualify column names with their table or alias", "Engine.QualifyColumnNames", o => o.Engine.QualifyColumnNames, (o, v) => o.Engine.QualifyColumnNames = v);
            AddCheckBox("Enclose identifiers in square brackets", "Engine.EncloseIdentifiersInSquareBrackets", o => o.Engine.EncloseIdentifiersInSquareBrackets, (o, v) => o.Engine.EncloseIdentifiersInSquareBrackets = v);
        }

        public override string Title => "Qualification";

        public override HelpContextId HelpId => HelpContextId.OptionsQualification;
    }
}
