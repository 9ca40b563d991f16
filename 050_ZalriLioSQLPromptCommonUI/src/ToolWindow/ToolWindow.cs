/*
 * Puts a Visual Studio window frame behind IToolWindow. Each operation is a direct call on the
 * IVsWindowFrame passed in at construction. This object keeps no state of its own beyond that
 * frame.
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
            // The frame is made an MDI child before its window state is set to maximized, so the
            // maximize applies to it as a document-style frame.
            _vsWindowFrame.SetProperty((int)__VSFPROPID.VSFPROPID_FrameMode, VSFRAMEMODE.VSFM_MdiChild);
            _vsWindowFrame.SetProperty((int)__VSFPROPID.VSFPROPID_WindowState,
                                       VSWINDOWSTATE.VSWS_Maximized);
        }

        public void Activate(bool getFocus)
        {
            // Show brings the frame up and gives it focus; ShowNoActivate displays it and leaves
            // focus where it is.
            if (getFocus)
                _vsWindowFrame.Show();
            else
                _vsWindowFrame.ShowNoActivate();
        }

        public void Deactivate()
        {
            // The frame is hidden first and then closed with option value 0.
            _vsWindowFrame.Hide();
            _vsWindowFrame.CloseFrame(0);
        }
    }
}
