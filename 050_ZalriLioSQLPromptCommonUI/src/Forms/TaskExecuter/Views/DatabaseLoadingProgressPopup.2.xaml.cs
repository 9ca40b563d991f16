/*
 * A draggable WPF popup window: pressing the mouse on its grid lets the user move it, and
 * afterwards keyboard focus is handed back to whichever element had focus in the application's
 * main window. It also implements IToastPopup explicitly, mapping the interface's Closed event,
 * Left, Top and Show onto the window's own members.
 */
using System;
using System.Windows;
using System.Windows.Input;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.TaskExecuter.Views
{
    /// <summary>
    /// Interaction logic for DatabaseLoadingProgressPopup.xaml
    /// </summary>
    public partial class DatabaseLoadingProgressPopup : Window, IToastPopup
    {
        public DatabaseLoadingProgressPopup()
        {
            InitializeComponent();
        }

        void GridOnLeftMouseDown(object sender, MouseButtonEventArgs e)
        {
            ErrorReporter.Do(() =>
            {
                // Captured before DragMove so focus can be returned after the drag; null when no
                // Application instance exists.
                var previouslyFocusedElement = Application.Current != null
                    ? FocusManager.GetFocusedElement(Application.Current.MainWindow)
                    : null;

                // DragMove runs until the mouse button is released, so the focus restore happens
                // only once the drag ends.
                DragMove();

                OnDragMoveEnded(previouslyFocusedElement);
            });
        }

        void OnDragMoveEnded(IInputElement previouslyFocusedElement)
        {
            try
            {
                previouslyFocusedElement?.Focus();
            }
            // We are Swallowing the exceptions, because the users don't really care about these exceptions, also we can't really do anything about them.
            catch 
            {  }
        }

        #region IToastPopup Interface Implementation
        /// <summary>
        /// Subscribers to the interface event are attached directly to the window's own Closed
        /// event.
        /// </summary>
        event EventHandler IToastPopup.Closed
        {
            add => Closed += value;
            remove => Closed -= value;
        }

        double IToastPopup.Left
        {
            get => Left;
            set => Left = value;
        }

        double IToastPopup.Top
        {
            get => Top;
            set => Top = value;
        }

        void IToastPopup.Show()
        {
            Show();
        }        
        #endregion
    }
}
