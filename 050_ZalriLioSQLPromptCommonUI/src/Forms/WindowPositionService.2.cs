/*
 * Places WPF dialogs over other windows by one of three routes: computing coordinates from the
 * current editor window's rectangle, or making the native active window or the application's main
 * window the owner and letting CenterOwner center it. Any exception falls back to centering on the
 * screen, and only the main-window route logs it.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using log4net;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Core.Interop;
using ZalriLio.SqlPrompt.Core.Logging;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Forms
{
    public class WindowPositionService : IWindowPositionService
    {
        private readonly IEditorWindowController _editorWindowController;
        private readonly ILog _logger = LogService.GetLogger(typeof(WindowPositionService));

        public WindowPositionService(IEditorWindowController editorWindowController)
        {
            _editorWindowController = editorWindowController;
        }

        public void CenterWindowToEditorWindow(Window windowToPosition)
        {
            try
            {
                // Without an editor window there is nothing to measure, so WPF is left to center
                // the dialog on the screen.
                if (_editorWindowController.CurrentEditorWindow == null)
                {
                    windowToPosition.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    return;
                }

                var bounds = _editorWindowController.CurrentEditorWindow.WindowRect;

                // Example: a rectangle with Left 100 and Width 800 gives a centre X of 500, and
                // Top 50 with Height 600 gives a centre Y of 350.
                var cenX = bounds.Left + (bounds.Width / 2);
                var cenY = bounds.Top + (bounds.Height / 2);

                // The centre is in physical pixels, so it is converted to WPF units before half
                // the window's actual size, already in WPF units, is subtracted.
                var centerWpf = WpfUtils.RealPixelsToWpf(new System.Drawing.Point(cenX, cenY));

                windowToPosition.Left = centerWpf.X - windowToPosition.ActualWidth / 2;
                windowToPosition.Top = centerWpf.Y - windowToPosition.ActualHeight / 2;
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
                windowToPosition.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                SetOwnership(Native.GetActiveWindow(), windowToPosition);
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
                //the editor window located in outside SSMS as we can't use the active window
                windowToPosition.Owner = Application.Current.MainWindow; //CommonUI does not have a reference to the SsmsMainWindow
            }
            catch (Exception exception)
            {
                windowToPosition.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                _logger.Warn("Unable to set the wpf window owner to the main window", exception);
            }
        }

        private void SetOwnership(IntPtr owner, Window childwindow)
        {
            // The interop helper sets the owner from a raw window handle, which Window.Owner
            // cannot accept because it takes a WPF Window.
            var interopHelper = new WindowInteropHelper(childwindow) {Owner = owner};
        }
    }
}
