/*
 * Describes a results grid column's type name and Unicode string support.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid {
    public interface IResultsGridColumn {
        string TypeName { get; }
        bool SupportsUnicodeStrings { get; }
    }
}
