/*
 * Builds the options dialog. It creates the form with a saver, the options and the edition, then
 * registers each page as a delegate together with the group label it belongs under. Finally it
 * closes registration and returns the form. The Tabs page is added only when tab history reports
 * it is supported, so the page set can differ from one call to the next.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Options
{
    using System;
    using ZalriLio.SqlPrompt.Engine.Snippets;
    using ZalriLio.SqlPrompt.Metadata.Options;
    using ZalriLio.SqlPrompt.Options;
    using ZalriLio.SQLPrompt.CommonUI.Options.Pages;
    using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Format;
    using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Labs;
    using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.ViewModels;

    public class DefaultOptionsFormFactory : IOptionsFormFactory
    {
        public OptionsForm Create(SqlPromptOptions options, ZalriLio.SqlPrompt.Metadata.Options.Edition edition, Func<string> getCurrentQueryText)
        {
            var optionsForm = new OptionsForm(new SqlPromptOptionsSaver(), options, edition);
            // Each page is given as a delegate over a value the form passes in, plus a group
            // label. Several pages share a label, such as Suggestions or Inserted code.
            optionsForm.AddPage(x => new MainPage(x), "Suggestions");
            optionsForm.AddPage(x => new ConnectionPage(x), "Suggestions");
            optionsForm.AddPage(x => new SuggestionsJoinsPage(x), "Suggestions");
            optionsForm.AddPage(x => new AutoCompletePage(x), "Inserted code");
            optionsForm.AddPage(x => new AutoCompleteQualificationPage(x), "Inserted code");
            optionsForm.AddPage(x => new AutoCompleteAliasesPage(x), "Inserted code");
            optionsForm.AddPage(x => new AutoCompleteSpecialCharactersPage(x), "Inserted code");
            // The snippets view model is built over the instance that
            // SnippetManager.GetSnippetManager returns.
            optionsForm.AddPage(x => new SnippetsPage(x, new SnippetsPageViewModel(SnippetManager.GetSnippetManager())), "Suggestions");
            optionsForm.AddPage(x => new WarningsAndHighlightingPage(x), "Suggestions");
            // Unlike the other pages, the styles page also receives the options, the callback for
            // the current query text and the form itself.
            optionsForm.AddPage(x => new StylesPage(x, options, getCurrentQueryText, optionsForm), "Format");
            optionsForm.AddPage(x => new NavigationPage(x), "Navigation");
            if (options.TabHistory.Supported)
            {
                optionsForm.AddPage(x => new TabMagicPage(x), "Tabs");
            }

            optionsForm.AddPage(x => new ExperimentalFeaturesPage(x), "Labs");

            // Marks the end of page registration, so every AddPage call must come before this
            // line.
            optionsForm.FinishAddingPages();

            return optionsForm;
        }
    }
}
