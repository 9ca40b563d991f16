/*
 * Creates a shell tool window that hosts a given WinForms control and reports whether the shell
 * restored a saved position for it.
 */
using Microsoft.VisualStudio.Shell.Interop;
using System;
using EnvDTE80;
using System.Windows.Forms;
using ZalriLio.SharedSSMS.Util;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
    public class ToolWindowManager : Interface.IToolWindowManager
    {
        /// <summary>
        /// guid is passed to CreateToolWindow as the window's persistence slot. isMdi true passes
        /// CTW_fActivateWithProject and false passes CTW_fDocumentLikeTool. A missing UI shell
        /// throws InvalidOperationException, and the CreateToolWindow result goes to
        /// AverUtils.AverOK together with a failure message.
        /// </summary>
        public IVsWindowFrame Create(DTE2 application, Control control, string caption, Guid guid, bool isMdi, out bool hasSavedPosition)
        {
            Guid documentGuid = Guid.NewGuid();
            Guid clsidTool = Guid.Empty;
            Guid emptyGuid = Guid.Empty;
            int[] pfHasSavedWinPos = new int[1];

            var uiShell = (IVsUIShell)Util.ServiceProvider.GetService(application, typeof(SVsUIShell), typeof(IVsUIShell));
            if (uiShell == null)
            {
                throw new InvalidOperationException("Unable to get VsUIShell");
            }
            IVsWindowFrame windowFrame;
            AverUtils.AverOK(
                    uiShell.CreateToolWindow(
                        isMdi ? (uint)__VSCREATETOOLWIN.CTW_fActivateWithProject : (uint)__VSCREATETOOLWIN2.CTW_fDocumentLikeTool,
                        0, control, ref clsidTool, ref guid,
                        ref emptyGuid,
                        null,
                        caption,
                        pfHasSavedWinPos, out windowFrame),
                    "Unable to create tool window");

            // The shell writes a nonzero value into this one-element array when it places the
            // window at its default position, i.e. no saved layout position was restored.
            hasSavedPosition = pfHasSavedWinPos[0] == 0;
            return windowFrame;
        }
    }
}
