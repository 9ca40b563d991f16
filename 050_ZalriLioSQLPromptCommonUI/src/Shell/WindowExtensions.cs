using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using ZalriLio.SharedSSMS.Util;

namespace ZalriLio.SqlPrompt.Shell
{
    /// <summary>
    /// Written from the callers (ActiveWindowForVSAndSsms): the host's document frame that holds an
    /// automation window, found among the shell's document frames by its window object; null when
    /// no document frame holds it.
    /// </summary>
    public static class WindowExtensions
    {
        public static IVsWindowFrame GetFrameForWindow(this Window window)
        {
            var shell = (IVsUIShell)ServiceProvider.GetService(window.DTE, typeof(SVsUIShell), typeof(IVsUIShell));
            if (shell == null || shell.GetDocumentWindowEnum(out var frames) != VSConstants.S_OK)
                return null;
            var frame = new IVsWindowFrame[1];
            while (frames.Next(1, frame, out var fetched) == VSConstants.S_OK && fetched == 1)
            {
                frame[0].GetProperty((int)__VSFPROPID.VSFPROPID_ExtWindowObject, out var windowObject);
                if (ReferenceEquals(windowObject, window))
                    return frame[0];
            }
            return null;
        }
    }
}
