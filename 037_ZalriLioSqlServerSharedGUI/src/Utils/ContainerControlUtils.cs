using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Utils
{
    /// <summary>
    /// Slides Windows Forms containers in and out with the Win32 AnimateWindow call. The container
    /// must have a Parent.
    /// </summary>
    public static class ContainerControlUtils
    {
        const int AW_ACTIVATE = 0x00020000;
        const int AW_HIDE = 0x00010000;
        const int AW_BLEND = 0x00080000;
        const int AW_CENTER = 0x00000010;
        const int AW_SLIDE = 0x00040000;
        const int AW_HOR_POSITIVE = 0x00000001;
        const int AW_HOR_NEGATIVE = 0x00000002;
        const int AW_VER_POSITIVE = 0x00000004;
        const int AW_VER_NEGATIVE = 0x00000008;
        /// <summary>
        /// Length of each slide in milliseconds.
        /// </summary>
        const int c_AnimationDuration = 200;
        // Import the needed DLL and define the required externals
        [DllImport("user32.dll")]
        static extern bool AnimateWindow(IntPtr handle, int msec, int flags);

        /// <summary>
        /// Animate the making shown and hidden of a ContainerControl, this function will only work if called from the
        /// same thread as the ContainerControl.
        /// </summary>
        /// <param name="containerControl"></param>
        /// <param name="show"></param>
        internal static void Animate(ContainerControl containerControl, bool show)
        {
            if (show)
            {
                // When showing, the size is neither set as expected nor is the width computed correctly from the
                // anchor settings. A DockStyle of Fill is not changed. Remember size and anchor settings.
                Size previousSize = containerControl.Size;
                AnchorStyles previousAnchor = containerControl.Anchor;
                try
                {
                    // Need to clear anchor, otherwise the size cannot be changed when hidden.
                    containerControl.Anchor = AnchorStyles.None;
                    // Show the hidden control with size 0
                    containerControl.Size = new Size(0, 0);
                    containerControl.BringToFront();
                    containerControl.Visible = true;
                    containerControl.Visible = false;
                }
                finally
                {
                    // Restore anchor setting and set height of new visible control to the one previously displayed.
                    containerControl.Anchor = previousAnchor;
                    // The width comes from the parent rather than the saved size, so the shown
                    // control spans the parent. Only the height is restored.
                    containerControl.Size = new Size(containerControl.Parent.Width, previousSize.Height);
                }
            }

            // The block above leaves Visible false, so showing always runs the slide-in.
            if (show)
            {
                if (!containerControl.Visible)
                {
                    // AnimateWindow shows the window itself. Setting Visible afterwards brings the
                    // control's own state into line.
                    AnimateWindow(containerControl.Handle, c_AnimationDuration, AW_SLIDE | AW_ACTIVATE | AW_VER_POSITIVE);
                    containerControl.Visible = true;
                }
            }
            else
            {
                // Hiding a control that is already hidden does nothing.
                if (containerControl.Visible)
                {
                    // Slide the panel out upwards
                    AnimateWindow(containerControl.Handle, c_AnimationDuration, AW_SLIDE | AW_ACTIVATE | AW_HIDE | AW_VER_NEGATIVE);
                    // Repaints the area the panel uncovered before the control is marked hidden.
                    containerControl.Parent.Refresh();
                    containerControl.Visible = false;
                }
            }
        }
    }
}
