/*
 * Forwards each reported editor connection change to subscribers of its event, passing along the
 * same editor and connection properties.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Options
{
    using System;
    using ZalriLio.SqlPrompt.Metadata.Editor;
    using ZalriLio.SqlPrompt.Metadata.Engine;

    public class ConnectionChangeController : IConnectionChangeController
    {
        public event Action<IEditor, ConnectionProperties> EditorWindowConnectionChanged;

        public void OnEditorWindowConnectionChanged(IEditor editor, ConnectionProperties newConnectionProperties)
        {
            // The local copy keeps the null check and the call on one delegate, even if
            // subscribers change in between.
            var handler = EditorWindowConnectionChanged;
            if (handler != null)
                handler(editor, newConnectionProperties);
        }
    }
}
