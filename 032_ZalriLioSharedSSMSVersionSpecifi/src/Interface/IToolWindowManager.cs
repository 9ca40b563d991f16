using System;
using System.Windows.Forms;
using EnvDTE80;
using Microsoft.VisualStudio.Shell.Interop;

namespace ZalriLio.SharedSSMS.Interface
{
    /// <summary>
    /// Creates a studio tool window that hosts a WinForms control.
    /// </summary>
    public interface IToolWindowManager
    {
        IVsWindowFrame Create(DTE2 application, Control control, string caption, Guid guid, bool isMdi, out bool hasSavedPosition);
    }
}
