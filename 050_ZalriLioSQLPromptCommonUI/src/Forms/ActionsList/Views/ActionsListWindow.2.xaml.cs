/*
 * Code-behind for the action list window. On load it takes keyboard focus and captures the mouse,
 * and it closes on deactivation, on Escape, on a lone Ctrl press and release, or on a click
 * outside it. Up and Down move the current candidate with wraparound, and Tab or Return runs the
 * current candidate. Closing releases the captures. A click on the hint popup only releases the
 * mouse capture, so the popup itself handles the click.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.Wpf;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.Views
{
    /// <summary>
    /// Interaction logic for ActionsListWindow.xaml
    /// </summary>
    public partial class ActionsListWindow : IActionsList
    {
        private readonly IWpfKeyboardFocusController _keyboardFocusController;
        /// <summary>
        /// True from a Ctrl key-down until any other key press; checked on Ctrl release.
        /// </summary>
        private bool _controlKeyIsPressedAlone;

        private ActionsListWindowViewModel ViewModel => (ActionsListWindowViewModel)DataContext;
        public IActionsListCtrlHintPopup CtrlHintPopup { get; set; }

        public ActionsListWindow(IWpfKeyboardFocusController keyboardFocusController, IWindowPositionService windowPositionService)
        {
            _keyboardFocusController = keyboardFocusController;
            // Centers the window first; the controller then overwrites Left and Top with the
            // positioner's values.
            windowPositionService.CenterWindowToEditorWindow(this);

            InitializeComponent();
            Loaded += OnLoaded;
            Closed += OnClosed;
            Deactivated += (sender, args) =>
            {
                try
                {
                    Close();
                }
                catch
                {
                    // Do Not Rethrow - BUG 30941
                    // On deactivate, we close the window. The window will be closed automatically
                    // if you open something else and therefore trying to close but it's broken.
                }
            };
            // Fires for presses outside the window only while it holds mouse capture, which
            // OnLoaded sets up.
            Mouse.AddPreviewMouseDownOutsideCapturedElementHandler(this, PreviewMouseDownOutsideCapturedElementHandler);
        }

        public void ExecuteCandidate(IActionsListCandidateViewModel candidate)
        {
            // Closing first runs the close handlers, which release capture and focus and return
            // focus to the editor, before the candidate runs.
            Close();
            candidate.Execute();
        }

        

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Workaround for broken focus when switching tabs in Visual Studio, see SQLPROMPT-23375
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

            var ssmsWindowHandle = new WindowInteropHelper(this);
            _keyboardFocusController.TakeFocus(ssmsWindowHandle.Handle);
            // SubTree capture keeps input flowing to the window's own elements while presses
            // elsewhere go to the outside-press handler.
            Mouse.Capture(this, CaptureMode.SubTree);
        }

        private void OnClosed(object sender, System.EventArgs eventArgs)
        {
            UnhookInputCapture();
        }

        /// <summary>
        /// Reached both from OnClosed and from a press on the hint popup; a failure removing the
        /// handler is swallowed.
        /// </summary>
        private void UnhookInputCapture()
        {
            Mouse.Capture(null);
            _keyboardFocusController.ReleaseFocus();

            try
            {
                Mouse.RemovePreviewMouseDownOutsideCapturedElementHandler(this, PreviewMouseDownOutsideCapturedElementHandler);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Pulls focus back to the filter box while the window is active, so typing and arrow keys
        /// keep reaching it.
        /// </summary>
        private void FilterTextBox_OnLostKeyboardFocus(object sender, RoutedEventArgs e)
        {
            // Stop ourselves losing focus
            if (IsActive)
            {
                ((IInputElement)sender).Focus();
            }
        }

        private void FilterTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var candidates = ViewModel.Candidates;

            switch (e.Key)
            {
                case Key.Up:
                    candidates.MoveCurrentToPrevious();
                    e.Handled = true;
                    break;
                case Key.Down:
                    candidates.MoveCurrentToNext();
                    e.Handled = true;
                    break;
                case Key.Escape:
                    // Cancel, closing the window
                    Close();
                    e.Handled = true;
                    break;
                case Key.Tab:
                case Key.Return:
                    // Execute command and close
                    var candidate = (IActionsListCandidateViewModel)candidates.CurrentItem;
                    // With no current item, Tab or Return is left unhandled and the window stays
                    // open.
                    if (candidate != null)
                    {
                        ExecuteCandidate(candidate);
                        e.Handled = true;
                    }
                    break;
                // Returns before the reset below, so the flag survives; every other key clears it.
                case Key.LeftCtrl:
                case Key.RightCtrl:
                    _controlKeyIsPressedAlone = true;
                    return;
            }

            _controlKeyIsPressedAlone = false;

            // Wraps the selection: Up from the first item goes before the first and jumps to the
            // last, and Down from the last goes to the first.
            if (candidates.IsCurrentBeforeFirst)
            {
                candidates.MoveCurrentToLast();
            }
            if (candidates.IsCurrentAfterLast)
            {
                candidates.MoveCurrentToFirst();
            }
        }

        private void FilterTextBox_OnPreviewKeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.LeftCtrl:
                case Key.RightCtrl:
                    // A lone Ctrl release closes the list, the same toggle the controller uses to
                    // open it.
                    if (_controlKeyIsPressedAlone)
                    {
                        Close();
                    }
                    break;
            }
        }

        private void PreviewMouseDownOutsideCapturedElementHandler(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            if (IsMouseOverCtrlHintPopup())
            {
                // Only the capture is dropped and the window stays open, so the popup receives the
                // press; its Clicked handler in the controller then closes the list.
                UnhookInputCapture();
                return;
            }
            
            Close();
            // Marked handled so the outside press that closed the list goes no further.
            mouseButtonEventArgs.Handled = true;
        }

        private bool IsMouseOverCtrlHintPopup()
        {
            // A missing or closed popup never counts as under the mouse.
            if (CtrlHintPopup == null || !CtrlHintPopup.IsOpen)
            {
                return false;
            }

            return CtrlHintPopup.IsMouseOver();
        }
    }
}
