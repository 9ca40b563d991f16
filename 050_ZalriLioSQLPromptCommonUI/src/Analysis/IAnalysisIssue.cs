using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SqlPrompt.Analysis.Engine.Issues
{
    /// <summary>
    /// One issue that code analysis found in a script: the rule's code and title, where it is
    /// (file path, line, and the selected area) and the script text around it.
    /// </summary>
    public interface IAnalysisIssue
    {
        /// <summary>
        /// The rule's code, e.g. "BP001"; lists and exports sort on it.
        /// </summary>
        string Code { get; }

        string Title { get; }

        /// <summary>
        /// The file the issue is in; null or empty for an unsaved editor window.
        /// </summary>
        string Path { get; }

        int Line { get; }

        Selection Area { get; }

        string Context { get; }
    }
}
