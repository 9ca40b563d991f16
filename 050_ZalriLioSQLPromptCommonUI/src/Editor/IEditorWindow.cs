using System.ComponentModel;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SQLPrompt.CommonUI.Editor.Markers;

namespace ZalriLio.SQLPrompt.CommonUI.Editor
{
    /// <summary>
    /// A query editor of the host, as the add-in's commands use it: the editor itself, its
    /// thread, and what the commands read about the window.
    /// Written from its callers; members whose types are not in the build yet (PromptEngine,
    /// ConnectionFactory, the marker container's members) are still to come.
    /// </summary>
    public interface IEditorWindow : IEditor, ISynchronizeInvoke
    {
        string ScriptName { get; }

        bool HasSelectedText();

        // Written in full: 027's older CommonUI.Editor.Selection stands in this namespace.
        void EnsureVisible(ZalriLio.SqlPrompt.Metadata.Editor.Selection selection);

        object GetHoverPromptCandidateAtCaret();

        string GetWindowCaption();

        bool IsConnectedToDatabaseProject();

        void CloseCurrentHotSpotSession();

        void AddMarker(ITextMarker marker);

        /// <summary>
        /// Runs only the selected part of the script, as the host's Execute does with a selection.
        /// </summary>
        void ExecuteSelection(ZalriLio.SqlPrompt.Metadata.Editor.Selection selection);

        /// <summary>
        /// Whether suggestions are on for this window (Rename needs them).
        /// </summary>
        bool PromptingEnabled { get; }

        /// <summary>
        /// Every occurrence of the object under the caret, or false when it can't be renamed.
        /// </summary>
        bool TryGetRenamePositionsAtCaret(out ZalriLio.SqlPrompt.Metadata.Utils.Range[] renamePositions);

        /// <summary>
        /// Turns each collection into linked hot spots and puts the caret at finalRange; rename says
        /// the hot spots rename an object.
        /// </summary>
        void CreateHotSpotMarkersAtPositions(System.Collections.Generic.IEnumerable<ZalriLio.SqlPrompt.Metadata.Engine.Snippets.HotSpotCollectionReferences> hotSpots, ZalriLio.SqlPrompt.Metadata.Utils.Range finalRange, bool rename);

        /// <summary>
        /// The completion engine of this window (the refactorings read its default database).
        /// </summary>
        ZalriLio.SqlPrompt.Engine.Refactor.IPromptEngine PromptEngine { get; }

        void RemoveMarkers<T>() where T : ITextMarker;
    }
}
