/*
 * Holds settable current and last active editor windows with change events; only the last-active
 * event passes the window.
 */
using System;
using ZalriLio.SQLPrompt.CommonUI.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Options
{
	public interface IEditorWindowController
	{
		event Action ChangedEditorWindow;
		event Action<IEditorWindow> ChangedLastActiveEditorWindow;
		IEditorWindow CurrentEditorWindow { get; set; }
		IEditorWindow LastActiveEditorWindow { get; set; }
	}
}
