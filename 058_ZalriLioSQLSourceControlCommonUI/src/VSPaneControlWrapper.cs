/*
 * Wraps a pane control so the Visual Studio shell can host it as a tool window pane, implementing
 * the shell's COM window-pane and frame-notify interfaces on a WinForms user control.
 * CreatePaneWindow reparents this control into the frame's window and hands its native handle to
 * the shell. After that, the shell drives visibility through OnShow and OnMove, which forward to
 * the wrapped control's ShownOrHiddenOrMoved unless it is shutting down. Every interface method
 * runs its body through Reporter, with E_FAIL passed alongside, and returns an HRESULT-style int.
 * OnPaint shows the inner control again if the wrapper paints while it is still hidden.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using ZalriLio.SQLSourceControl.CommonUI.Controls;
using ZalriLio.SQLSourceControl.Logging;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    public class VSPaneControlWrapper
        : UserControl, IVsWindowPane, IVsWindowFrameNotify
    {
        private static readonly ILogger s_Logger = LogManager.GetLogger<VSPaneControlWrapper>();

        /// <summary>
        /// Win32 SetParent moves a native window under the parent window that the shell supplies.
        /// </summary>
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        private static extern IntPtr SetParent(IntPtr hWnd, IntPtr hWndParent);

        private readonly IPaneControl m_PaneControl;

        public VSPaneControlWrapper(IPaneControl paneControl)
        {
            Name = "BaseControl";
            m_PaneControl = paneControl;
            // The wrapped control fills the wrapper, so whenever the wrapper is resized the
            // content is laid out at the new size.
            Controls.Add(paneControl.AsControl);
            paneControl.AsControl.Dock = DockStyle.Fill;
            FixScaling();
            Resize += VSPaneControlWrapper_Resize;
        }

        private void FixScaling()
        {
            // The layout is declared as designed at 96 DPI with DPI scaling, so sizes scale by
            // screen DPI over 96; at 144 DPI that is a factor of 1.5.
            AutoScaleDimensions = new SizeF(96, 96);
            AutoScaleMode = AutoScaleMode.Dpi;
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        }

        private void VSPaneControlWrapper_Resize(object sender, EventArgs e)
        {
            // Passing true also invalidates the child controls, including the wrapped pane.
            Invalidate(true);
        }

        #region IVsWindowPane Members

        public int OnShow(int frameShow)
        {
            return Reporter.Do(VSConstants.E_FAIL,
                                    () =>
                                        {
                                            // During shutdown, the frame event is acknowledged
                                            // with 0 without touching the inner control.
                                            if (m_PaneControl.ShuttingDown) return 0;
                                            var show = (__FRAMESHOW) frameShow;

                                            s_Logger.Debug("OnShow:{0} m_PaneControl Visible:{1}", show, Visible);
                                            switch (show)
                                            {
                                                case __FRAMESHOW.FRAMESHOW_WinHidden:
                                                case __FRAMESHOW.FRAMESHOW_TabDeactivated:
                                                case __FRAMESHOW.FRAMESHOW_WinMinimized:
                                                // Hidden, deactivated, minimized and closed frames
                                                // all hide the inner control, not the wrapper.
                                                case __FRAMESHOW.FRAMESHOW_WinClosed:
                                                    m_PaneControl.AsControl.Visible = false;
                                                    break;

                                                // A multi-instance destroy only logs a warning.
                                                // Visibility is unchanged, but ShownOrHiddenOrMoved
                                                // still runs below.
                                                case __FRAMESHOW.FRAMESHOW_DestroyMultInst:
                                                    s_Logger.Warn("I shouldn't be multi instanced");
                                                    break;

                                                case __FRAMESHOW.FRAMESHOW_WinShown:
                                                case __FRAMESHOW.FRAMESHOW_TabActivated:
                                                case __FRAMESHOW.FRAMESHOW_WinRestored:
                                                case __FRAMESHOW.FRAMESHOW_WinMaximized:
                                                case __FRAMESHOW.FRAMESHOW_AutoHideSlideBegin:

                                                    m_PaneControl.AsControl.Visible = true;

                                                    break;
                                                default:
                                                    // Any frame-show value not listed here throws, so
                                                    // the body never reaches ShownOrHiddenOrMoved for
                                                    // it.
                                                    throw new ArgumentOutOfRangeException();
                                            }
                                            m_PaneControl.ShownOrHiddenOrMoved();
                                            return 0;
                                        });
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // If the wrapper paints a non-empty area while the inner control is hidden, the inner
            // control is made visible and the pane control is notified as if the frame had been
            // shown. Nothing changes while shutting down.
            if (!m_PaneControl.ShuttingDown)
                if (!e.ClipRectangle.IsEmpty && !m_PaneControl.AsControl.Visible)
                {
                    s_Logger.Info("Fixing up after potential SOC-1117");
                    m_PaneControl.AsControl.Visible = true;
                    m_PaneControl.ShownOrHiddenOrMoved();
                }
            base.OnPaint(e);
        }

        #endregion

        #region IVsWindowFrameNotify Members

        public int OnMove()
        {
            return
                Reporter.Do(VSConstants.E_FAIL,
                                 () =>
                                     {
                                         if (m_PaneControl.ShuttingDown) return 0;
                                         m_PaneControl.ShownOrHiddenOrMoved();
                                         return 0;
                                     });
        }

        #endregion

        #region IVsWindowPane Members

        public int CreatePaneWindow(IntPtr hWndParent, int x, int y, int cx, int cy, out IntPtr hWnd)
        {
            // An out parameter cannot be assigned inside a lambda, so the handle is captured in a
            // local and copied to hWnd afterwards. If the body stops before that point, hWnd keeps
            // the zero handle.
            var internalhWnd = default(IntPtr);

            var returnValue = Reporter.DoWithLogging(VSConstants.E_FAIL, "CreatePaneWindow",
                                    () =>
                                        {
                                            // Reading Handle creates the native window if it does
                                            // not exist yet, so the window exists before it is
                                            // reparented.
                                            internalhWnd = Handle;

                                            SetParent(internalhWnd, hWndParent);

                                            return 0;
                                        });
            hWnd = internalhWnd;
            return returnValue;
        }

        public int TranslateAccelerator(MSG[] lpmsg)
        {
            return Reporter.Do(VSConstants.E_FAIL,
                                    () =>
                                        {
                                            // Only the first message in the array is examined. It
                                            // goes to the WinForms control that owns its window,
                                            // if there is one.
                                            var processedControl = Control.FromHandle(lpmsg[0].hwnd);
                                            if (processedControl != null)
                                            {
                                                var message = Message.Create(lpmsg[0].hwnd, (int) lpmsg[0].message, lpmsg[0].wParam, lpmsg[0].lParam);
                                                // Returning 0 tells the shell the message was
                                                // consumed. S_FALSE is also returned when no
                                                // WinForms control owns the window, and it leaves
                                                // the message to the shell.
                                                if (processedControl.PreProcessMessage(ref message))
                                                    return 0;
                                            }
                                            return VSConstants.S_FALSE;
                                        });
        }

        public int SetSite(Microsoft.VisualStudio.OLE.Interop.IServiceProvider psp)
        {
            return Reporter.DoWithLogging(VSConstants.E_FAIL, "SetSite", () => 0);
        }

        public int GetDefaultSize(SIZE[] pSize)
        {
            // Default size and view state are reported as not implemented, not as failures.
            return Reporter.DoWithLogging(VSConstants.E_FAIL, "GetDefaultSize", () => VSConstants.E_NOTIMPL);
        }

        public int ClosePane()
        {
            return Reporter.DoWithLogging(VSConstants.E_FAIL, "ClosePane", () => 0);
        }

        public int LoadViewState(IStream pStream)
        {
            return Reporter.DoWithLogging(VSConstants.E_FAIL, "LoadViewState", () => VSConstants.E_NOTIMPL);
        }

        public int SaveViewState(IStream pStream)
        {
            return Reporter.DoWithLogging(VSConstants.E_FAIL, "SaveViewState", () => VSConstants.E_NOTIMPL);
        }

        /// <summary>
        /// Size and dockability changes need no work here, because the docked child and the Resize
        /// handler take care of layout.
        /// </summary>
        public int OnSize()
        {
            return Reporter.Do(VSConstants.E_FAIL, () => 0);
        }

        public int OnDockableChange(int fDockable)
        {
            return Reporter.Do(VSConstants.E_FAIL, () => 0);
        }

        #endregion

        private static class VSConstants
        {
            public const int E_FAIL = -2147467259;
            public const int E_NOTIMPL = -2147467263;
            public const int S_FALSE = 1;

        }

    }
}
