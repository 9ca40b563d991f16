/*
 * Shows server error toasts for an editor window, clears them, and recomputes the stack positions.
 */
using System;

using ZalriLio.SQLPrompt.CommonUI.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.TaskExecuter {
    public interface IToastStackController {
        void ShowServerErrorPopup(IEditorWindow editorWindow, string serverName, Exception exception);
        void ClearErrorPopups();
        void RefreshStackPositions();
    }
}
