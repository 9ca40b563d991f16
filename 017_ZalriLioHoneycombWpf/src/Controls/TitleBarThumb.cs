/*
 * A title-bar area control that lets a HoneycombDialogWindow be dragged, shows the system menu on
 * right-click and toggles between maximised and restored on double-click. It finds its window
 * again whenever its visual parent changes, and it sends each action through that window's
 * WindowChromeWorker. When no window is found, every action does nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using MahApps.Metro.Controls;
using ZalriLio.Honeycomb.Wpf.Windows;

namespace ZalriLio.Honeycomb.Wpf.Controls
{
    public class TitleBarThumb : Control
    {
        #region Member fields

        private WindowInteropHelper m_WindowInteropHelper;
        private HoneycombDialogWindow m_Window;

        #endregion
        #region .ctor/Init

        static TitleBarThumb()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (TitleBarThumb),
                new FrameworkPropertyMetadata(typeof (TitleBarThumb)));
        }
        #endregion

        #region Methods

        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            m_Window = this.TryFindParent<HoneycombDialogWindow>();

            if (m_Window == null)
            {
                m_WindowInteropHelper = null;
                return;
            }

            // The interop helper is kept so that the double-click path can check that the window
            // has a native handle before acting.
            m_WindowInteropHelper = new WindowInteropHelper(m_Window);
        }

        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            var p = e.GetPosition(this);
            // Converts the click point to screen coordinates, which are then truncated to int for
            // the system menu position.
            Point absolutePosition = PointToScreen(p);
            m_Window?.WindowChromeWorker?.ShowSystemMenu((int) absolutePosition.X, (int) absolutePosition.Y);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            m_Window?.WindowChromeWorker?.MoveWindow();
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            // Acts only on a left double-click on a resizable window that has a native handle.
            // Normal maximises and Maximized restores; a minimised window is left unchanged, but
            // the event is still marked handled.
            if (m_WindowInteropHelper != null)
                if (m_WindowInteropHelper.Handle != IntPtr.Zero)
                    if (e.ChangedButton == MouseButton.Left)
                        if ((m_Window.ResizeMode == ResizeMode.CanResizeWithGrip) ||
                            (m_Window.ResizeMode == ResizeMode.CanResize))
                        {
                            switch (m_Window.WindowState)
                            {
                                case WindowState.Normal:
                                    m_Window.WindowChromeWorker?.Maximize();
                                    break;
                                case WindowState.Maximized:
                                    m_Window.WindowChromeWorker?.Restore();
                                    break;
                            }

                            e.Handled = true;
                        }
        }

        #endregion
    }
}
