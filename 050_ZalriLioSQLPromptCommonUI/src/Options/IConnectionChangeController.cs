/*
 * Pairs an event for an editor's connection change with a method that takes the same editor and
 * its new connection properties.
 */
using System;

using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SQLPrompt.CommonUI.Options {
    public interface IConnectionChangeController {
        event Action<IEditor, ConnectionProperties> EditorWindowConnectionChanged;
        void OnEditorWindowConnectionChanged(IEditor editor, ConnectionProperties newConnectionProperties);
    }
}
