using System;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonVS
{
    /// <summary>
    /// The host's main window as the owner of the add-in's dialogs. Written from the callers (BaseConnect
    /// builds it from the automation object's main window; editor windows are handed it).
    /// </summary>
    public sealed class VSMainWindow : IWin32Window
    {
        public VSMainWindow(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }
}
