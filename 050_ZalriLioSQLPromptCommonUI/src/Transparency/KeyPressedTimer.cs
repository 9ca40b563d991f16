/*
 * Polls a modifier key and reports to a callback whether a long-enough hold is in progress. Apply
 * is meant to be called over and over; TransparencyManager calls it on each idle event. It
 * throttles itself by time since the callback last ran, not since the last poll. Between calls it
 * keeps whether the key was down last time and when the current press began. Once the key has been
 * held for the threshold while the visibility check passes, each Apply past the throttle calls the
 * action with true. Releasing a tracked press calls it with false, whether or not true was ever
 * sent.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Core.DateAndTime;

namespace ZalriLio.SQLPrompt.CommonUI.Transparency
{
    internal sealed class KeyPressedTimer
    {
        private readonly IDateTimeProvider _dateTimeProvider;
        private readonly IKeyPressedChecker _keyPressedChecker;
        private readonly Func<bool> _controlVisibilityCheck;
        private readonly Keys _modifierKeyToCheckFor;
        /// <summary>
        /// The hold threshold in milliseconds; a press must last this long before the action gets
        /// true.
        /// </summary>
        private readonly int _keyHeldForMilliseconds;
        /// <summary>
        /// The throttle: at 500 ms held time this is 100 ms, so the callback runs at most about
        /// every 100 ms.
        /// </summary>
        private readonly int _minimumProcessingInterval;

        /// <summary>
        /// Starts at MinValue so the first call always passes the interval check.
        /// </summary>
        private DateTime _lastRun = DateTime.MinValue;
        private bool _controlWasPressedLastTime;
        /// <summary>
        /// MaxValue marks that no press is being timed; it is replaced with the poll time when a
        /// tracked press starts.
        /// </summary>
        private DateTime _controlWasFirstPressed = DateTime.MaxValue;

        /// <summary>
        /// The defaults watch Ctrl with a 500 ms hold, using the wall clock and the real keyboard
        /// state.
        /// </summary>
        public KeyPressedTimer(
            Func<bool> controlVisibilityCheck,
            Keys modifierKeyToCheckFor = Keys.Control,
            int keyHeldForMilliseconds = 500)
            : this(new StandardDateTimeProvider(),
                   new KeyPressedChecker(),
                   controlVisibilityCheck,
                   modifierKeyToCheckFor,
                   keyHeldForMilliseconds)
        {
        }

        public KeyPressedTimer(
            IDateTimeProvider dateTimeProvider,
            IKeyPressedChecker keyPressedChecker,
            Func<bool> controlVisibilityCheck,
            Keys modifierModifierKeyToCheckFor,
            int keyHeldForMilliseconds)
        {
            _dateTimeProvider = dateTimeProvider;
            _keyPressedChecker = keyPressedChecker;
            _controlVisibilityCheck = controlVisibilityCheck;
            _modifierKeyToCheckFor = modifierModifierKeyToCheckFor;
            _keyHeldForMilliseconds = keyHeldForMilliseconds;
            _minimumProcessingInterval = _keyHeldForMilliseconds / 5;
        }

        public void Apply(Action<bool> applyTransparencyAction)
        {
            var now = _dateTimeProvider.UtcNow;
            // _lastRun moves only when the action runs, so polls that return early don't push the
            // next check back.
            if ((now - _lastRun).TotalMilliseconds > _minimumProcessingInterval)
            {
                var modifierKeyPressedNow = _keyPressedChecker.IsKeyPressed(_modifierKeyToCheckFor);

                if (modifierKeyPressedNow && _controlWasPressedLastTime)
                {
                    // If no watched control is visible mid-hold, the call returns with the state
                    // untouched; the original press start still counts once visibility returns.
                    if (!_controlVisibilityCheck()) return;

                    // With the press starting at t = 0 and a 500 ms threshold, a poll at 300 ms
                    // returns here, while a poll at 600 ms falls through and sends true.
                    if ((now - _controlWasFirstPressed).TotalMilliseconds < _keyHeldForMilliseconds)
                    {
                        _controlWasPressedLastTime = true;
                        return;
                    }
                }
                else if (modifierKeyPressedNow && !_controlWasPressedLastTime)
                {
                    // A press is timed only if something is visible when it starts. Otherwise the
                    // state stays unpressed, and the next poll treats the key as a fresh press.
                    if (_controlVisibilityCheck())
                    {
                        _controlWasPressedLastTime = true;
                        _controlWasFirstPressed = now;
                    }

                    // A new press never triggers the action on this call; it only starts the
                    // timer.
                    return;
                }
                else if (!modifierKeyPressedNow && _controlWasPressedLastTime)
                {
                    // The release resets the press state and then falls through, so the action
                    // gets false even for a press shorter than the threshold.
                    _controlWasPressedLastTime = false;
                    _controlWasFirstPressed = DateTime.MaxValue;
                }
                else if (!modifierKeyPressedNow && !_controlWasPressedLastTime)
                {
                    // Resets and returns without calling the action while the key stays up, so
                    // idle polling has no side effects.
                    _controlWasPressedLastTime = false;
                    _controlWasFirstPressed = DateTime.MaxValue;
                    return;
                }

                applyTransparencyAction(modifierKeyPressedNow);
                _lastRun = now;
            }
        }
    }
}
