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
    }
}
