/*
 * Code-behind for a draggable progress popup window that exposes its position, showing and closing
 * through IToastPopup. Pressing the left mouse button on the grid starts a drag. When the drag
 * ends, focus goes back to the element that had it in the application's main window.
 */
using System;
using System.Windows.Input;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using InputFocusManager = System.Windows.Input.FocusManager;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.TaskExecuter.Views
{
    public partial class DatabaseLoadingProgressPopup : IToastPopup
    {
        public DatabaseLoadingProgressPopup()
        {
            InitializeComponent();
        }

        private void GridOnLeftMouseDown(object sender, MouseButtonEventArgs e)
        {
            ErrorReporterWithUI.Do(() =>
            {
                // The focused element is read before DragMove, which returns only after the mouse
                // button is released. It therefore reflects the state before the drag, and stays
                // null when there is no current application.
                var previouslyFocusedElement = System.Windows.Application.Current != null ? InputFocusManager.GetFocusedElement(System.Windows.Application.Current.MainWindow) : null;
                DragMove();
                OnDragMoveEnded(previouslyFocusedElement);
            });
        }

        // after moving the window, we return focus to the previously focused element
        private void OnDragMoveEnded(System.Windows.IInputElement previouslyFocusedElement)
        {
            try
            {
                previouslyFocusedElement?.Focus();
            }
            catch
            {
                // sometimes, focus cannot be set
                // if that happens, just swallow the exception
            }
        }

        /// <summary>
        /// These explicit interface members forward to the window's own Closed event, Left, Top and
        /// Show.
        /// </summary>
        event EventHandler IToastPopup.Closed
        {
            add
            {
                Closed += value;
            }
            remove
            {
                Closed -= value;
            }
        }

        double IToastPopup.Left
        {
            get
            {
                return Left;
            }
            set
            {
                Left = value;
            }
        }

        double IToastPopup.Top
        {
            get
            {
                return Top;
            }
            set
            {
                Top = value;
            }
        }

        void IToastPopup.Show()
        {
            Show();
        }
    }
}
