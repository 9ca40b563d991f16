using Xunit;
using ZalriLio.SQLPrompt.CommonUI.BulkActions.Format;
using ZalriLio.SqlPrompt.Formatting.Bulk.Refactorings.Scripts;
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace Backend.Tests.SqlPrompt
{
    /// <summary>
    /// Bulk formatting's progress pane: an error row names its script and opens it at the
    /// error; the messages speak of files when a path is given, of tabs otherwise.
    /// </summary>
    public class BulkFormatProgressTests
    {
        private sealed class Script : IScript
        {
            public string Opened;
            public string Name() => "Query1.sql";
            public void Open(int line, int column) => Opened = line + ":" + column;
        }

        [Fact]
        public void ErrorRowWithoutAreaHasEmptyAreaAndOpensScriptAtError()
        {
            var script = new Script();
            var viewModel = new ProgressToolWindowViewModel();
            viewModel.Errors.Add(new ErrorRowViewModel("Incorrect syntax", script));

            ErrorRowViewModel row = viewModel.Errors[0];
            row.ShowError(3, 7);

            Assert.Equal("Query1.sql", row.Name);
            Assert.Same(Selection.Empty, row.Area);
            Assert.Equal("3:7", script.Opened);
            Assert.Equal("Some tabs failed to format:", viewModel.ErrorMessage);
            Assert.Equal("Some files failed to format:", new ProgressToolWindowViewModel(@"C:\scripts").ErrorMessage);
        }
    }
}
