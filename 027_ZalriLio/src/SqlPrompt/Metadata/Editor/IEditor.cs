/*
 * Abstracts a SQL editor window. Beyond the focus and child-window handling it inherits from
 * IFocusableWindow, it exposes selection, caret, scrolling, connection details, script access and
 * options. It also takes requests to show candidates, highlight text and record snippet
 * insertions.
 */
using System.Drawing;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Engine.Snippets;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata.Script;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SqlPrompt.Metadata.Editor
{
    public interface IEditor : IFocusableWindow
    {
        Selection Selection { get; set; }
        CaretPosition CaretPosition { get; set; }

        ConnectionProperties ConnectionProperties { get; }

        IConnectionCreator ConnectionCreator { get; }

        int VerticalScrollBarPosition { get; set; }

        int VisibleLines { get; set; }

        IScriptProvider ScriptProvider { get; }

        ISqlPromptOptions Options { get; }

        bool IsHotSpotSessionOpen { get; }

        void ShowCandidateListAtIndex(int index);

        /// <summary>
        /// The returned IUndoContext is IDisposable, so it can be held in a using block for the
        /// span of the edits it covers.
        /// </summary>
        IUndoContext OpenUndoContext(string description);
        void HightlightText(Selection selection);
        void ClearHighlights();
        void SnippetInserted(ISnippetPlaceholdersContainer placeholders, Range finalRange);
        /// <summary>
        /// The point is the return value. Line height and whether the position lies in the window
        /// come back through the two out parameters.
        /// </summary>
        Point GetLocationForCaretPosition(CaretPosition position, out int lineHeight, out bool inWindow);
    }

}
