/*
 * Creates an SSMS tool window that hosts a WinForms control through IVsUIShell.CreateToolWindow,
 * and returns the window frame together with whether a saved position was restored.
 */
using System;
using System.Windows.Forms;
using EnvDTE80;
using JetBrains.Annotations;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using ZalriLio.Shared.Utils;
using ZalriLio.SharedSSMS.Util;
using IServiceProvider = System.IServiceProvider;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
    [UsedImplicitly]
    public class ToolWindowManager : Interface.IToolWindowManager
    {
        public IVsWindowFrame Create(DTE2 application, Control control, string caption, Guid guid, bool isMdi, out bool hasSavedPosition)
        {
            var persistence = Guid.NewGuid();
            var clsidMultiPosition = Guid.Empty;
            var empty = Guid.Empty;
            // One-element array for the shell's default-position result, which is read after the
            // call.
            var ctlPosition = new int[1];
            var shell = (IVsUIShell) ServiceProvider.GetService(application, typeof (SVsUIShell), typeof (IVsUIShell));
            Aver.NotNull(shell, "Unable to get VsUIShell");

            // isMdi chooses between two creation flag values. The caller's guid is passed as the
            // persistence slot, so reusing a guid lets the shell restore the layout saved for it.
            // The return code goes to AverOK with the failure message.
            AverUtils.AverOK(
                shell.CreateToolWindow((isMdi ? 0x10000u : 0x400000u),
                                       0,
                                       control,
                                       ref clsidMultiPosition,
                                       ref guid,
                                       ref empty,
                                       null,
                                       caption,
                                       ctlPosition,
                                       out var frame),
                "Unable to create tool window");
            // The shell writes a nonzero value into ctlPosition when the window is placed at its
            // default position, i.e. no saved position was restored.
            hasSavedPosition = (ctlPosition[0] == 0);
            return frame;
        }
    }
}
