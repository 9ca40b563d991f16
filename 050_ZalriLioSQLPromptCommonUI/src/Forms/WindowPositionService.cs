/*
 * Positions WPF windows relative to the current editor window, the active native window, or the
 * application's main window. Each public method catches any exception from its lookup or setup and
 * falls back to centring on screen. Only the main-window path logs the failure.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Core.Interop;
using ZalriLio.SqlPrompt.Logging;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Forms
{
    public class WindowPositionService : IWindowPositionService
    {
        private readonly IEditorWindowController _editorWindowController;
        private readonly ILog _logger = LogService.GetLogger();
        public WindowPositionService(IEditorWindowController editorWindowController)
        {
            _editorWindowController = editorWindowController;
        }

        public void CenterWindowToEditorWindow(Window windowToPosition)
        {
            try
            {
                // With no editor window open, the window is centred on screen instead.
                if (_editorWindowController.CurrentEditorWindow == null)
                {
                    windowToPosition.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    return;
                }

                var rect = _editorWindowController.CurrentEditorWindow.WindowRect;
                // Finds the centre of the editor's rectangle in device pixels; Left 100 and Width
                // 800 give an X of 500. The point is converted to WPF units before use.
                var centreX = rect.Left + rect.Width / 2;
                var centreY = rect.Top + rect.Height / 2;
                var wpfPosition = WpfUtils.RealPixelsToWpf(new System.Drawing.Point(centreX, centreY));

                // Subtracting half the window's actual size puts the window's centre on the
                // editor's centre.
                windowToPosition.Left = wpfPosition.X - windowToPosition.ActualWidth / 2;
                windowToPosition.Top = wpfPosition.Y - windowToPosition.ActualHeight / 2;
            }
            catch (Exception)
            {
                windowToPosition.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
        }

        public void CenterToActiveWindow(Window windowToPosition)
        {
            try
            {
                // CenterOwner is paired with a native owner handle taken from the currently active
                // window.
                windowToPosition.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                var activeWindow = Native.GetActiveWindow();
                SetOwnership(activeWindow, windowToPosition);
            }
            catch (Exception)
            {
                windowToPosition.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
        }

        public void CenterWindowToMainWindow(Window windowToPosition)
        {
            try
            {
                windowToPosition.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                windowToPosition.Owner = Application.Current.MainWindow;
            }
            catch (Exception e)
            {
                windowToPosition.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                _logger.Warn(e, "Unable to set the wpf window owner to the main window");
            }
        }

        /// <summary>
        /// WindowInteropHelper sets a Win32 handle as the WPF window's owner, so a window outside
        /// WPF can own it.
        /// </summary>
        private void SetOwnership(IntPtr owner, Window childwindow)
        {
            var wndHelper = new WindowInteropHelper(childwindow);    
            wndHelper.Owner = owner;
        }
    }
}
