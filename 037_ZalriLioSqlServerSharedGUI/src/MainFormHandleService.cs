/*
 * Exposes the main form's dialog parent, both as an IWin32Window and as its raw window handle, so
 * other dialogs can be owned by the main window.
 */
using System.Windows.Forms;
using ZalriLio.SqlServer.SharedGUI.Forms.MainForm;
using ZalriLio.SqlServer.SharedGUI.Services;

namespace ZalriLio.SqlServer.SharedGUI
{
    internal class MainFormHandleService : IMainFormHandleService
    {
        private readonly IMainForm m_MainForm;

        public MainFormHandleService(IMainForm mainForm)
        {
            m_MainForm = mainForm;
        }

        /// <summary>
        /// Read through to DialogParent on every access rather than cached.
        /// </summary>
        public nint Handle => m_MainForm.DialogParent.Handle;

        public IWin32Window DialogParent => m_MainForm.DialogParent;
    }
}
