/*
 * Creates Visual Studio tool windows around hosted add-in controls. It gets the UI shell service
 * through the DTE application object, asks the shell to create a tool window frame around the
 * control, and wraps the frame in a ToolWindow. Failing to reach the shell, or any result other
 * than S_OK from CreateToolWindow, throws InvalidOperationException rather than returning a
 * window.
 */
using System;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using ZalriLio.SharedSSMS.Util;
using ZalriLio.SqlPrompt.Core.ToolWindow;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace ZalriLio.SQLPrompt.CommonUI.ToolWindow
{
    internal sealed class ToolWindowService : IToolWindowService
    {
        private readonly DTE2 _dte2;

        public ToolWindowService(IDteAddinServices addIn)
        {
            _dte2 = addIn.Application;
        }

        public IToolWindow Create(IAddInControl control, string caption, Guid guid, bool isMdiTab = true)
        {
            return CreateToolWindow(control, caption, guid, isMdiTab);
        }

        private IToolWindow CreateToolWindow(IAddInControl control, string caption, Guid guid, bool isMdiTab)
        {
            return new ToolWindow(CreateWindowFrame(control, caption, guid, isMdiTab));
        }

        private IVsWindowFrame CreateWindowFrame(IAddInControl control, string caption, Guid guid, bool isMdi)
        {
            var vsShell = (IVsUIShell)ServiceProvider.GetService(_dte2, typeof(SVsUIShell), typeof(IVsUIShell));

            if (vsShell == null)
            {
                throw new InvalidOperationException("Unable to get VsUIShell");
            }

            // isMdi selects between two creation flag values; no other flags are combined in.
            var winFlags = isMdi ? 0x10000u : 0x400000u;
            var guidEmpty = Guid.Empty;
            var intEmpty = Guid.Empty;
            var aClsid = new int[1];

            // The caller's guid goes in as the persistence slot; the tool class and auto-activate
            // guids are empty, and the host control itself is passed as the tool object.
            if (vsShell.CreateToolWindow(winFlags, 0, control, ref guidEmpty, ref guid, ref intEmpty,
                                         null as IServiceProvider, caption, aClsid, out var frame) != VSConstants.S_OK)
            {
                throw new InvalidOperationException("Unable to create tool window");
            }

            return frame;
        }
    }
}
