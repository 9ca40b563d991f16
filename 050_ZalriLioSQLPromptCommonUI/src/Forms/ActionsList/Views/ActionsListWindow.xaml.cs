/*
 * Window listing action candidates under the hint popup. While loaded it takes keyboard focus
 * through the focus controller and captures the mouse for its subtree. Escape, deactivation, a
 * lone Ctrl press or a click outside all close it, and OnClosed then releases capture and focus.
 * The filter box keeps focus and handles navigation and execution keys, while other keys reach it
 * as text. A click on the hint popup releases capture without closing, so the popup can receive
 * it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.Wpf;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.Views
{
    public partial class ActionsListWindow : IActionsList
    {
        private readonly IWpfKeyboardFocusController _keyboardFocusController;
        private bool _controlKeyIsPressedAlone;

        private ActionsListWindowViewModel ViewModel => (ActionsListWindowViewModel) DataContext;

        public IActionsListCtrlHintPopup CtrlHintPopup { get; set; }

        public ActionsListWindow(IWpfKeyboardFocusController keyboardFocusController,
            IWindowPositionService windowPositionService)
        {
            _keyboardFocusController = keyboardFocusController;
            windowPositionService.CenterWindowToEditorWindow(this);
            InitializeComponent();

            Loaded += OnLoaded;
            Closed += OnClosed;
            // Losing activation closes the list, and any error from Close here is ignored.
            Deactivated += (_,__) =>
            {
                try
                {
                    Close();
                }
                catch
                {
                }
            };

            // this needs to be attached to the window & use PreviewMouseDownOutsideCapturedElement, not on the data grid 
            // & use MouseDown, or the window will capture mouse input & the user won't be able to resize using the grid
            Mouse.AddPreviewMouseDownOutsideCapturedElementHandler(this, PreviewMouseDownOutsideCapturedElementHandler);
        }

        public void ExecuteCandidate(IActionsListCandidateViewModel candidate)
        {
            // Closing first releases capture and focus and lets the controller refocus the editor
            // before the candidate runs.
            Close();
            candidate.Execute();
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Set focus to the window, so that keyboard event handling can happen on the filter text box
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            var interopHelper = new WindowInteropHelper(this);
            // The native handle from WindowInteropHelper lets the focus controller give keyboard
            // focus to this window.
            _keyboardFocusController.TakeFocus(interopHelper.Handle);

            // taking focus away from the visual studio editor results in the mouse cursor getting its 'hand't inside the window until the mouse moves
            Mouse.Capture(this, CaptureMode.SubTree);
        }

        private void OnClosed(object sender, EventArgs eventArgs)
        {
            UnhookInputCapture();
        }

        private void UnhookInputCapture()
        {
            // Also called when a press lands on the hint popup, so capture is dropped while the
            // window stays open.
            Mouse.Capture(null);
            _keyboardFocusController.ReleaseFocus();
            try
            {
                Mouse.RemovePreviewMouseDownOutsideCapturedElementHandler(this,
                    PreviewMouseDownOutsideCapturedElementHandler);
            }
            catch
            {
            }
        }

        private void FilterTextBox_OnLostKeyboardFocus(object sender, RoutedEventArgs e)
        {
            // Pulls focus back to the filter box while the window is active, so keystrokes keep
            // reaching the handlers below.
            if (IsActive)
            {
                ((UIElement) sender).Focus();
            }
        }

        private void FilterTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var candidates = ViewModel.Candidates;
            switch (e.Key)
            {
                case Key.Escape:
                    Close();
                    e.Handled = true;
                    break;
                case Key.Tab:
                case Key.Return:
                {
                    // Tab and Return do nothing when no item is current.
                    if (candidates.CurrentItem is not IActionsListCandidateViewModel candidate)
                        break;

                    ExecuteCandidate(candidate);
                    e.Handled = true;
                    break;
                }
                case Key.Down:
                    candidates.MoveCurrentToNext();
                    e.Handled = true;
                    break;
                case Key.Up:
                    candidates.MoveCurrentToPrevious();
                    e.Handled = true;
                    break;
                case Key.LeftCtrl:
                case Key.RightCtrl:
                    // Returning here skips the reset below, so the flag survives until key-up.
                    _controlKeyIsPressedAlone = true;
                    return;
            }

            _controlKeyIsPressedAlone = false;

            // Wraps navigation: with three items and the last one current, Down moves past the
            // end, so the current item returns to the first. Up from the first goes to the last.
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
                // Ctrl pressed and released with no other key in between closes the list, matching
                // the controller's toggle.
                case Key.LeftCtrl or Key.RightCtrl when _controlKeyIsPressedAlone:
                    Close();
                    break;
            }
        }

        private void PreviewMouseDownOutsideCapturedElementHandler(object sender,
            MouseButtonEventArgs mouseButtonEventArgs)
        {
            if (IsMouseOverCtrlHintPopup())
            {
                UnhookInputCapture();
            }
            else
            {
                Close();
                // Marking the press handled stops it being routed further once the list closes.
                mouseButtonEventArgs.Handled = true;
            }
        }

        private bool IsMouseOverCtrlHintPopup()
        {
            return CtrlHintPopup != null && CtrlHintPopup.IsOpen && CtrlHintPopup.IsMouseOver();
        }

        #region IActionsList methods

        event EventHandler IActionsList.Closed
        {
            add => Closed += value;
            remove => Closed -= value;
        }

        /// <summary>
        /// These forward IActionsList members to the Window members used by the positioner and
        /// controller.
        /// </summary>
        double IActionsList.ActualHeight => ActualHeight;

        double IActionsList.Left
        {
            get => Left;
            set => Left = value;
        }

        double IActionsList.Top
        {
            get => Top;
            set => Top = value;
        }

        void IActionsList.Show() => Show();

        void IActionsList.Close() => Close();

        #endregion
    }
}
