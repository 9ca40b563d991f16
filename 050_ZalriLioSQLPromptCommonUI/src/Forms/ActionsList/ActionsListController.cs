/*
 * Watches for Ctrl being pressed and released on its own while the editor has a text selection. It
 * keeps a small hint popup beside the selection and toggles an actions list window filled from the
 * registered candidate sources. Key and mouse notifications from the host drive two flags, as does
 * the global preview key hook when UseGlobalKeyboardHooks is set. A lone Ctrl release and a click
 * on the hint both call the same toggle. The hint and the list live in fields shared by every
 * method, and the list's Closed handler clears its field and refreshes the hint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.Hooks;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Logging;
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList
{
    public class ActionsListController : IDisposable
    {
        private static readonly ILog _log = LogService.GetLogger();
        private readonly IEditor _editor;

        private readonly List<IActionsListCandidateSource> _candidateSources =
            new List<IActionsListCandidateSource>();

        private readonly ZalriLio.SqlPrompt.Options.UI.UIOptions _options;

        /// <summary>
        /// Set on the first Ctrl key-down and cleared on Ctrl key-up, so auto-repeated Ctrl
        /// key-downs do not reset the lone-press flag.
        /// </summary>
        private bool _controlKeyIsPressed;
        /// <summary>
        /// True only while Ctrl is held with no other key or mouse press since it went down; it is
        /// checked on Ctrl key-up to decide whether to toggle the list.
        /// </summary>
        private bool _controlKeyIsPressedAlone;
        private IActionsListCtrlHintPopup _ctrlHintPopup;
        private IActionsList _actionsList;

        /// <summary>
        /// Read in both the constructor and Dispose to decide whether to subscribe to and
        /// unsubscribe from the global preview key-down event.
        /// </summary>
        public static bool UseGlobalKeyboardHooks = true;
        private readonly IActionsListFactory _actionsListFactory;
        private readonly ILicensingStatus _licensingStatus;

        /// <summary>
        /// All four conditions must hold, so the hint is suppressed while an editor hot spot
        /// session is open.
        /// </summary>
        private bool Enabled =>
            _licensingStatus.IsEnabled && _options.SuggestionsEnabled && _options.EnableSurroundWithPopup &&
            !_editor.IsHotSpotSessionOpen;

        public ActionsListController(
            IEditor editor,
            IActionsListFactory actionsListFactory,
            ILicensingStatus licensingStatus)
        {
            _editor = editor;
            _options = _editor.Options.UI;
            _actionsListFactory = actionsListFactory;
            _licensingStatus = licensingStatus;

            if (UseGlobalKeyboardHooks)
            {
                WindowHooks.Instance.GlobalPreviewKeyDown += OnGlobalPreviewKeyDown;
            }
        }

        public void AddCandidateSource(IActionsListCandidateSource actionsListCandidateSource)
        {
            _candidateSources.Add(actionsListCandidateSource);
        }

        /// <summary>
        /// WindowMoved passes false, so a move only repositions a hint that already exists. A
        /// missing hint is never created while the left button is down.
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
                if (createIfRequired && IsLeftMouseButtonDown() == false)
                {
                    CreateCtrlHintWindow();
                }
                else
                {
                    return;
                }
            }

            // Positioning also sets IsOpen, which reopens a hint that was closed while its
            // instance was kept.
            var actionsListPositioner = new ActionsListPositioner(_editor);
            actionsListPositioner.SetHintPopupPosition(_ctrlHintPopup);
        }

        public void CloseHintPopup()
        {
            // The flags are cleared even when the early return below keeps the hint open while the
            // list window exists.
            _controlKeyIsPressed = false;
            _controlKeyIsPressedAlone = false;

            // This may be being called from the Dispose method, in which case the actionsWindow will no longer exist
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

            // Example: Ctrl down then Ctrl up toggles the list. Ctrl down, C down, Ctrl up does
            // not, because the C key-down cleared the lone flag.
            if (key == Keys.ControlKey)
            {
                _controlKeyIsPressed = false;
                if (_controlKeyIsPressedAlone)
                {
                    CtrlHintPopupOnClicked();
                }
            }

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
                // Repeated key-down events while Ctrl stays held fall through without touching
                // either flag.
                if (!_controlKeyIsPressed)
                {
                    _controlKeyIsPressed = true;
                    _controlKeyIsPressedAlone = true;
                    return;
                }
            }
            else
            {
                _controlKeyIsPressedAlone = false;
            }
        }

        public void WindowMoved()
        {
            UpdateHintPopup(false);
        }

        public void OnMouseDown()
        {
            // A mouse press while Ctrl is held means Ctrl was used as a modifier, so its release
            // must not toggle the list.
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
            // Clearing the field on close lets the next UpdateHintPopup(true) create a fresh hint.
            _ctrlHintPopup.Closed += (_,__) => _ctrlHintPopup = null;
        }

        private void CtrlHintPopupOnClicked()
        {
            // A click or lone Ctrl while the list is open closes it, and its Closed handler does
            // the cleanup.
            if (_actionsList != null)
            {
                _actionsList.Close();
                return;
            }

            ShowActionsListWindow();
        }

        private void ShowActionsListWindow()
        {
            if (_ctrlHintPopup == null)
                return;
            if (_editor.HasFocus == false)
                return;

            // SelectMany is deferred, so the sources are queried only when the sequence is
            // enumerated.
            var candidates = _candidateSources.SelectMany(x => x.GetActionsListCandidates());
            _actionsList = _actionsListFactory.CreateActionsListWindow(_ctrlHintPopup, candidates);

            var positioner = new ActionsListPositioner(_editor);
            positioner.SetActionsListWindowPosition(_actionsList, _ctrlHintPopup);

            _actionsList.Closed += ActionsListOnClosed;
            _actionsList.Show();
            _ctrlHintPopup.Expanded = true;

            // Runs after Show because it reads the list's ActualHeight. It shifts the list and the
            // hint up together if the list would pass the editor's bottom.
            positioner.RepositionPopupsInsideEditorWindow(_actionsList, _ctrlHintPopup);
        }

        private void ActionsListOnClosed(object sender, EventArgs eventArgs)
        {
            try
            {
                _editor.Focus();
            }
            catch (Exception ex)
            {
                _log.Warn(ex, "Unable to reset focus on closing the surround with popup");
            }

            // Cleared before UpdateHintPopup so that, if the selection is gone or the feature is
            // off, CloseHintPopup skips its early return and really closes the hint.
            _actionsList = null;
            UpdateHintPopup(false);
            if (_ctrlHintPopup != null)
            {
                _ctrlHintPopup.Expanded = false;
                // ForceRefresh waits for the dispatcher to go idle, so the collapsed state is
                // processed before this returns.
                _ctrlHintPopup.ForceRefresh();
            }
        }

        static bool IsLeftMouseButtonDown()
        {
            try
            {
                //Don't try and pop up the ctrl hint window if the user is selecting text
                return Mouse.LeftButton == MouseButtonState.Pressed;
            }
            catch (Exception)
            {
                // If the mouse state cannot be read, the button counts as up.
                return false;
            }
        }

        public void Dispose()
        {
            // Each step has its own try block so one failure does not skip the rest.
            try
            {
                if (UseGlobalKeyboardHooks)
                {
                    WindowHooks.Instance.GlobalPreviewKeyDown -= OnGlobalPreviewKeyDown;
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex, "Failed to unhook from KeyDown event");
            }

            try
            {
                _actionsList?.Close();
            }
            catch (Exception ex)
            {
                _log.Warn(ex, "Failed to close the actions list");
            }

            // Cleared before CloseHintPopup so its early return does not leave the hint open.
            _actionsList = null;

            try
            {
                CloseHintPopup();
            }
            catch (Exception ex)
            {
                _log.Warn(ex, "Failed to close the actions list hint");
            }
        }
    }
}
