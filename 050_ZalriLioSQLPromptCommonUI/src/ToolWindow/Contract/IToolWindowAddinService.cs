/*
 * Creates a tool window around a WinForms or a WPF control, with a caption and GUID, as an MDI tab
 * unless told otherwise.
 */
using System;

using ZalriLio.SqlPrompt.Core.ToolWindow;

namespace ZalriLio.SQLPrompt.CommonUI.ToolWindow.Contract {
    public interface IToolWindowAddinService {
        IToolWindow Create(System.Windows.Forms.Control control, string caption, Guid guid, bool isMdiTab = true);
        IToolWindow Create(System.Windows.Controls.Control control, string caption, Guid guid, bool isMdiTab = true);
    }
}
