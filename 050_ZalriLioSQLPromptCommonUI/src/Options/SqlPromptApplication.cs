using System;
using ZalriLio.SQLPrompt.CommonVS.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Options
{
    /// <summary>
    /// The older add-in shells' current editor window (the one their menu commands act on), set by
    /// BaseConnect. Written from the callers (019's connection commands); 050's EditorWindowController
    /// does the same for the package's editor windows.
    /// </summary>
    public static class SqlPromptApplication
    {
        private static VSEditorWindow s_CurrentEditorWindow;

        public static event EventHandler ChangedEditorWindow;

        public static VSEditorWindow CurrentEditorWindow
        {
            get { return s_CurrentEditorWindow; }
            set
            {
                if (ReferenceEquals(s_CurrentEditorWindow, value))
                    return;
                s_CurrentEditorWindow = value;
                ChangedEditorWindow?.Invoke(null, EventArgs.Empty);
            }
        }
    }
}
