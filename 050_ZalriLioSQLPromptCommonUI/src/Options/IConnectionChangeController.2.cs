/*
 * Pairs an editor connection changed event with a method taking the same editor and its new
 * connection properties.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SQLPrompt.CommonUI.Options
{
	public interface IConnectionChangeController
	{
		event Action<IEditor, ConnectionProperties> EditorWindowConnectionChanged;
		void OnEditorWindowConnectionChanged(IEditor editor, ConnectionProperties newConnectionProperties);
	}
}
