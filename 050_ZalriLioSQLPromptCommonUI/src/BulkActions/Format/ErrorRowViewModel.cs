/*
 * Wraps one failed script as a grid row, giving its name and message for display and a way to open
 * that script at a given position.
 */
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Formatting.Bulk.Refactorings.Scripts;

namespace ZalriLio.SQLPrompt.CommonUI.BulkActions.Format
{
    public sealed class ErrorRowViewModel
    {
        private readonly IScript _script;

        public string Name => _script.Name();

        public string Message { get; }

        public Selection Area { get; }

        public void ShowError(int line = 0, int column = 0)
        {
            _script.Open(line, column);
        }

        public ErrorRowViewModel(string message, IScript script, Selection area = null)
        {
            _script = script;
            Message = message;
            // A null area becomes Selection.Empty, so Area is never null.
            Area = area ?? Selection.Empty;
        }
    }
}
