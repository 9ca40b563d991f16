/*
 * Shows a small hint popup beside selected editor text and, when that popup is clicked or Ctrl is
 * pressed and released on its own, opens or closes a list window of actions collected from the
 * registered candidate sources. Key and mouse events reach the controller through OnKeyDown,
 * OnKeyUp, OnMouseDown and OnMouseUp, plus an optional global key-down hook, and together they
 * track whether Ctrl was pressed with nothing else in between. Two fields hold the shared state:
 * _ctrlHintPopup is non-null while a popup exists, and _actionsList is non-null while the list
 * window is open. While the list is open, the hint popup is not closed. Dispose removes the hook
 * and closes both windows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using log4net;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.Hooks;
using ZalriLio.SQLPrompt.CommonUI.Wpf;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Core.Logging;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.Options;
using Keys = System.Windows.Forms.Keys;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList
{
    public class ActionsListController : IDisposable
    {
        private static readonly ILog s_Log = LogService.GetLogger(typeof(ActionsListController));

        /// <summary>
        /// Read both in the constructor and in Dispose, so it must have the same value at both
        /// times for the global handler to be removed.
        /// </summary>
        public static bool UseGlobalKeyboardHooks = true;

        private readonly IEditor _editor;
        private readonly IUIOptions _options;

        /// <summary>
        /// True while Ctrl is held, so repeated key-down reports for the same press are ignored.
        /// </summary>
        private bool _controlKeyIsPressed;
        /// <summary>
        /// Stays true only if no other key and no mouse button was pressed between Ctrl down and
        /// Ctrl up; only then does the release toggle the list.
        /// </summary>
        private bool _controlKeyIsPressedAlone;

        /// <summary>
        /// Null when no popup exists; the Closed handler attached in CreateCtrlHintWindow resets
        /// it.
        /// </summary>
        private IActionsListCtrlHintPopup _ctrlHintPopup;
        /// <summary>
        /// Set in ShowActionsListWindow and cleared in ActionsListOnClosed or Dispose.
        /// </summary>
        private IActionsList _actionsList;

        private readonly List<IActionsListCandidateSource> _candidateSources = new List<IActionsListCandidateSource>();
        private readonly IActionsListFactory _actionsListFactory;
        private readonly ILicensingStatus _licensingStatus;

        public ActionsListController(IEditor editor, IActionsListFactory actionsListFactory, ILicensingStatus licensingStatus)
        {
            _editor = editor;
            _options = _editor.Options.IUIOptions;
            _actionsListFactory = actionsListFactory;
            _licensingStatus = licensingStatus;
            if (UseGlobalKeyboardHooks)
            {
                WindowHooks.Instance.GlobalPreviewKeyDown += OnGlobalPreviewKeyDown;
            }
        }

        /// <summary>
        /// All four conditions must hold; an open hot spot session alone is enough to suppress the
        /// popup and all key handling.
        /// </summary>
        private bool Enabled => _licensingStatus.IsEnabled && _options.SuggestionsEnabled && _options.EnableSurroundWithPopup && !_editor.IsHotSpotSessionOpen;

        public void AddCandidateSource(IActionsListCandidateSource actionsListCandidateSource)
        {
            _candidateSources.Add(actionsListCandidateSource);
        }

        /// <summary>
        /// Tests that the popup exists, not IsOpen: a popup told to close stays non-null until its
        /// Closed event fires.
        /// </summary>
        public bool IsHintPopupVisible()
        {
            return _ctrlHintPopup != null;
        }

        /// <summary>
        /// With createIfRequired false, this only repositions or closes an existing popup. A new
        /// popup is never created while the left button is down, so none appears in the middle of a
        /// drag selection.
        /// </summary>
        public void UpdateHintPopup(bool createIfRequired)
        {
            if (!Enabled)
            {
                CloseHintPopup();
                return;
            }
            
            if (!_editor.HasSelectedText())
            {
                if (_ctrlHintPopup != null)
                {
                    CloseHintPopup();
                }
                return;
            }

            if (_ctrlHintPopup == null)
            {
                if (createIfRequired && !IsLeftMouseButtonDown())
                {
                    CreateCtrlHintWindow();
                }
                else
                {
                    return;
                }
            }

            // Setting the position also opens the popup, so this both shows and moves it.
            var positioner = new ActionsListPositioner(_editor);
            positioner.SetHintPopupPosition(_ctrlHintPopup);
        }

        public void CloseHintPopup()
        {
            _controlKeyIsPressed = false;
            _controlKeyIsPressedAlone = false;

            // While the list window is open the hint popup stays, because the list is anchored to
            // it; only the Ctrl flags are reset.
            if (_actionsList != null)
            {
                return;
            }

            if (_ctrlHintPopup != null)
            {
                _ctrlHintPopup.IsOpen = false;
            }
        }

        public void OnKeyUp(Keys key)
        {
            if (!Enabled)
            {
                return;
            }
            
            // Example: Ctrl down then Ctrl up toggles the list; Ctrl down, C down, Ctrl up does
            // not, because the C press cleared the flag.
            if (key == Keys.ControlKey)
            {
                _controlKeyIsPressed = false;
                if (_controlKeyIsPressedAlone)
                {
                    CtrlHintPopupOnClicked();
                }
            }
            // Any key release ends a lone-Ctrl sequence, including the Ctrl release just handled.
            _controlKeyIsPressedAlone = false;
        }

        public void OnKeyDown(Keys key)
        {
            if (!Enabled)
            {
                return;
            }
            
            if (key == Keys.ControlKey)
            {
                // The global hook and a direct caller can both report the same press; this guard
                // makes the second report a no-op.
                if (!_controlKeyIsPressed)
                {
                    _controlKeyIsPressed = true;
                    _controlKeyIsPressedAlone = true;
                    return;
                }
            }
            else
            {
                // Any other key breaks the lone-Ctrl sequence.
                _controlKeyIsPressedAlone = false;
            }
        }

        public void WindowMoved()
        {
            // Passes false so a move never creates a popup, only repositions or closes one.
            UpdateHintPopup(false);
        }

        public void OnMouseDown()
        {
            _controlKeyIsPressedAlone = false;
        }

        public void OnMouseUp()
        {
            _controlKeyIsPressedAlone = false;
        }

        private void OnGlobalPreviewKeyDown(KeyboardHookEventArgs args)
        {
            OnKeyDown(args.Key);
        }

        private void CreateCtrlHintWindow()
        {
            _ctrlHintPopup = _actionsListFactory.CreateCtrlHintPopup(_options);
            _ctrlHintPopup.Clicked += CtrlHintPopupOnClicked;
            _ctrlHintPopup.Closed += (sender, args) => { _ctrlHintPopup = null; };
        }

        /// <summary>
        /// Acts as a toggle: closing the list runs ActionsListOnClosed, and opening goes through
        /// ShowActionsListWindow.
        /// </summary>
        private void CtrlHintPopupOnClicked()
        {
            if (_actionsList != null)
            {
                _actionsList.Close();
                return;
            }

            ShowActionsListWindow();
        }
        
        private void ShowActionsListWindow()
        {
            // The list window is positioned relative to the popup, so nothing opens without one.
            if (_ctrlHintPopup == null)
            {
                return;
            }
            
            if (!_editor.HasFocus)
            {
                return;
            }

            // Deferred query; the sources are enumerated when the list's view model consumes it,
            // not here.
            var allCandidates = _candidateSources.SelectMany(x => x.GetActionsListCandidates());
            _actionsList = _actionsListFactory.CreateActionsListWindow(_ctrlHintPopup, allCandidates);
            var positioner = new ActionsListPositioner(_editor);
            // Left and Top are set before Show. The final reposition comes after Show, because it
            // relies on the window's ActualHeight, which is known only once the window is laid
            // out.
            positioner.SetActionsListWindowPosition(_actionsList, _ctrlHintPopup);
            _actionsList.Closed += ActionsListOnClosed;
            _actionsList.Show();
            _ctrlHintPopup.Expanded = true;
            positioner.RepositionPopupsInsideEditorWindow(_actionsList, _ctrlHintPopup);
        }

        /// <summary>
        /// Returns focus to the editor. A failure is logged rather than thrown, so the state reset
        /// below still happens.
        /// </summary>
        private void ActionsListOnClosed(object sender, EventArgs eventArgs)
        {
            try
            {
                _editor.Focus();
            }
            catch (Exception ex)
            {
                s_Log.Warn("Unable to reset focus on closing the surround with popup", ex);
            }

            // Cleared before UpdateHintPopup, because CloseHintPopup returns early while a list is
            // recorded as open.
            _actionsList = null;
            UpdateHintPopup(false);
            if (_ctrlHintPopup != null)
            {
                _ctrlHintPopup.Expanded = false;
                _ctrlHintPopup.ForceRefresh();
            }
        }

        /// <summary>
        /// Guards popup creation during a mouse drag.
        /// </summary>
        private static bool IsLeftMouseButtonDown()
        {
            try
            {
                return Mouse.LeftButton == MouseButtonState.Pressed;
            }
            catch (Exception)
            {
                // If WPF threads are busy Mouse.LeftButton can fail - but we don't want to
                // risk causing stability issues, so exceptions will be suppressed.
                return false;
            }
        }
        /// <summary>
        /// Each step has its own try, so a failure in one still lets the others run. _actionsList
        /// is nulled before CloseHintPopup so that the popup close is not skipped by its early
        /// return.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (UseGlobalKeyboardHooks)
                {
                    WindowHooks.Instance.GlobalPreviewKeyDown -= OnGlobalPreviewKeyDown;
                }
            }
            catch (Exception ex)
            {
                s_Log.Warn("Failed to unhook from KeyDown event", ex);
            }
            
            try
            {
                if (_actionsList != null)
                {
                    _actionsList.Close();
                }
            }
            catch (Exception ex)
            {
                s_Log.Warn("Failed to close the actions list", ex);
            }

            _actionsList = null;

            try
            {
                CloseHintPopup();
            }
            catch (Exception ex)
            {
                s_Log.Warn("Failed to close the actions list hint", ex);
            }
        }
    }
}
