using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Editor
{
    /// <summary>
    /// Written from ActionsListController, which asks any editor (not only an IEditorWindow)
    /// whether text is selected.
    /// </summary>
    internal static class EditorExtensions
    {
        public static bool HasSelectedText(this IEditor editor) => !editor.Selection.IsEmpty;
    }
}
