/*
 * Creates Visual Studio tool windows by asking the IVsUIShell service to build a frame around an
 * IAddInControl host, then wrapping that frame in a ToolWindow. The shell is looked up again on
 * every Create. isMdiTab alone decides which of two creation-flag constants is passed. A missing
 * shell and a non-zero result from CreateToolWindow both raise InvalidOperationException, so
 * callers never receive a null frame from this path.
 */
using System;
using Microsoft.VisualStudio.Shell.Interop;
using ZalriLio.SqlPrompt.Core.ToolWindow;
using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.ToolWindow
{
    internal sealed class ToolWindowService : IToolWindowService
    {
        /// <summary>
        /// Only one of these two flag values is passed per call, chosen by isMdi.
        /// </summary>
        private const uint MdiToolWindowCreationFlags = 0x10000;
        private const uint ToolWindowCreationFlags = 0x400000;

        private readonly IServiceProviderWrapper _serviceProvider;

        public ToolWindowService(IServiceProviderWrapper serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public IToolWindow Create(
            IAddInControl control,
            string caption,
            Guid guid,
            bool isMdiTab = true)
        {
            return CreateToolWindow(control, caption, guid, isMdiTab);
        }

        private IToolWindow CreateToolWindow(
            IAddInControl control,
            string caption,
            Guid guid,
            bool isMdiTab)
        {
            var vsWindowFrame = CreateWindowFrame(
                control,
                caption,
                guid,
                isMdiTab);

            return new ToolWindow(vsWindowFrame);
        }

        private IVsWindowFrame CreateWindowFrame(
            IAddInControl control,
            string caption,
            Guid guid,
            bool isMdi)
        {
            // The service is requested by its SVs type and cast to the interface; a null result is
            // caught just below.
            var shell = (IVsUIShell)_serviceProvider.GetService(
                typeof(SVsUIShell),
                typeof(IVsUIShell));

            if (shell == null)
                throw new InvalidOperationException("Unable to get VsUIShell");

            // These locals exist because CreateToolWindow takes the Guids and the position array
            // by ref, so they can't be passed as constants. The caller's guid is passed by ref as
            // well, so the parameter itself is used.
            var currentGuid = Guid.Empty;
            var reservedMustBeEmptyGuid = Guid.Empty;
            var valueToBeInitialisedByCreateCall = new[] { 0 };
            IVsWindowFrame windowFrame;
            // The control is passed as the window's content object, and the caption becomes the
            // frame's title.
            var result = shell.CreateToolWindow(
                isMdi ? MdiToolWindowCreationFlags : ToolWindowCreationFlags,
                0,
                control,
                ref currentGuid,
                ref guid,
                ref reservedMustBeEmptyGuid,
                null,
                caption,
                valueToBeInitialisedByCreateCall,
                out windowFrame);

            // Only 0 (S_OK) counts as success; every other HRESULT is turned into an
            // InvalidOperationException.
            if (result != 0) throw new InvalidOperationException("Unable to create tool window");

            return windowFrame;
        }
    }
}
