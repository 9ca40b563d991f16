/*
 * Wraps a Visual Studio window frame and gives callers three operations on it: docking it as a
 * maximised MDI child, showing it with or without focus, and hiding then closing it.
 */
using Microsoft.VisualStudio.Shell.Interop;
using ZalriLio.SqlPrompt.Core.ToolWindow;

namespace ZalriLio.SQLPrompt.CommonUI.ToolWindow
{
    internal sealed class ToolWindow : IToolWindow
    {
        private readonly IVsWindowFrame _vsWindowFrame;

        public ToolWindow(IVsWindowFrame vsWindowFrame)
        {
            _vsWindowFrame = vsWindowFrame;
        }

        public void Maximise()
        {
            _vsWindowFrame.SetProperty((int)__VSFPROPID.VSFPROPID_FrameMode, VSFRAMEMODE.VSFM_MdiChild);
            _vsWindowFrame.SetProperty((int)__VSFPROPID.VSFPROPID_WindowState, VSWINDOWSTATE.VSWS_Maximized);
        }

        public void Activate(bool getFocus)
        {
            if (getFocus)
            {
                _vsWindowFrame.Show();
            }
            else
            {
                // ShowNoActivate displays the frame without taking focus from the current window.
                _vsWindowFrame.ShowNoActivate();
            }
        }

        public void Deactivate()
        {
            _vsWindowFrame.Hide();
            _vsWindowFrame.CloseFrame(0);
        }
    }
}
