/*
 * Read-only description of a results grid column: its name in escaped and unescaped forms,
 * position, type and Unicode support.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid
{
    public interface IResultsGridColumn
    {
        string UnescapedName { get; }

        string EscapedName { get; }

        int ColumnNumber { get; }

        string TypeName { get; }

        bool SupportsUnicodeStrings { get; }
    }
}
