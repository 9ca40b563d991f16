/*
 * Holds the current and last active editor windows, both settable, with a parameterless change
 * event and an event carrying the last active window.
 */
using System;

using ZalriLio.SQLPrompt.CommonUI.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Options {
    public interface IEditorWindowController {
        event Action ChangedEditorWindow;
        event Action<IEditorWindow> ChangedLastActiveEditorWindow;

        IEditorWindow CurrentEditorWindow { get; set; }
        IEditorWindow LastActiveEditorWindow { get; set; }
    }
}
