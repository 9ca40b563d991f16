using System.ComponentModel;
using ZalriLio.SqlPrompt.Metadata.Editor;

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

        void EnsureVisible(Selection selection);

        object GetHoverPromptCandidateAtCaret();

        string GetWindowCaption();

        bool IsConnectedToDatabaseProject();

        void CloseCurrentHotSpotSession();
    }
}
