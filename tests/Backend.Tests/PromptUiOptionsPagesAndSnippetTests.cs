using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZalriLio.SQLPrompt.CommonUI.Commands.Menu;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages;
using ZalriLio.SqlPrompt.Engine.Snippets;
using ZalriLio.SqlPrompt.Options;

namespace Backend.Tests
{
    /// <summary>
    /// The options pages DefaultOptionsFormFactory adds, and a snippet created
    /// from the editor's selection.
    /// </summary>
    [Collection("v1 options")]
    public class PromptUiOptionsPagesAndSnippetTests
    {
        /// <summary>
        /// The form itself can't be built under Mono here (its constructor hooks the window thread
        /// through kernel32), so the page is given the staged copy as OptionsForm.MakeAllOptions makes it.
        /// </summary>
        [Fact]
        public void ACheckBoxOnTheAliasesPageShowsTheStagedOptionAndChangesOnlyTheStagedCopy()
        {
            using (var options = SqlPromptOptions.Load())
            {
                var staged = new AllOptions();
                OptionsMapper.Map(options.Engine, staged.Engine);
                staged.Engine.CapitaliseGeneratedAliases = !options.Engine.CapitaliseGeneratedAliases;
                using (var page = new AutoCompleteAliasesPage(staged))
                {
                    page.RefreshData();
                    var checkBox = (CheckBox)page.Controls.Find("_CapitaliseGeneratedAliases", true).Single();
                    Assert.Equal(staged.Engine.CapitaliseGeneratedAliases, checkBox.Checked);

                    checkBox.Checked = !checkBox.Checked;
                    page.Controls.Find("_LearnAliasesAsIType", true).Cast<CheckBox>().Single().Checked ^= true;

                    Assert.Equal(options.Engine.CapitaliseGeneratedAliases, staged.Engine.CapitaliseGeneratedAliases);
                    Assert.NotEqual(options.Engine.LearnAliasesAsIType, staged.Engine.LearnAliasesAsIType);
                    Assert.Equal(options.Engine.IncludeAsInAliasDefinition, staged.Engine.IncludeAsInAliasDefinition);
                }
            }
        }

        /// <summary>The user names the snippet in the editor and saves it.</summary>
        private sealed class Create : CreateSnippetCommand
        {
            public string EditedCode;

            public Create(IEditorWindowController controller, SnippetManager manager)
                : base("CreateSnippet", string.Empty, controller, manager, manager) { }

            protected override Snippet EditNewSnippet(string code)
            {
                EditedCode = code;
                return new Snippet("tbl", "the tables", code);
            }
        }

        /// <summary>
        /// Not through Execute: no editor window can be made under Mono (IEditorWindow's
        /// IFocusableWindow names WPF's Window), so the command is given the selected text as
        /// DoAction reads it.
        /// </summary>
        [Fact]
        public void TheSelectedTextBecomesTheCodeOfTheSnippetSavedInTheFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                using (var manager = new SnippetManager(folder))
                {
                    var command = new Create(new EditorWindowController(), manager);
                    command.CreateSnippet("SELECT name FROM sys.tables");
                    Assert.Equal("SELECT name FROM sys.tables", command.EditedCode);
                }

                using (var reopened = new SnippetManager(folder))
                {
                    var snippet = reopened.GetSnippets().Single();
                    Assert.Equal("tbl", snippet.Shortcut);
                    Assert.Equal("SELECT name FROM sys.tables", snippet.Code);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
