/*
 * Decides, each time Apply is polled, whether a modifier key has been held long enough to turn
 * transparency on, or has been released so it should turn off. Between calls it keeps whether the
 * key was down and when the tracked press began. It skips work until a fifth of the hold time has
 * passed since the action last ran. A hold only starts counting while the visibility check is
 * true.
 */
using System;
using ZalriLio.SqlPrompt.Core.DateAndTime;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Transparency
{
    internal sealed class KeyPressedTimer
    {
        private readonly IDateTimeProvider _dateTimeProvider;
        private readonly IKeyPressedChecker _keyPressedChecker;
        private readonly Func<bool> _controlVisibilityCheck;
        private readonly Keys _modifierKeyToCheckFor;
        private readonly int _keyHeldForMilliseconds;
        private readonly int _minimumProcessingInterval;

        private DateTime _lastRun = DateTime.MinValue;
        private bool _controlWasPressedLastTime;
        /// <summary>
        /// MaxValue while no press is tracked; set to the time the key was first seen down with
        /// something visible.
        /// </summary>
        private DateTime _controlWasFirstPressed = DateTime.MaxValue;

        public KeyPressedTimer(
            Func<bool> controlVisibilityCheck, 
            Keys modifierKeyToCheckFor = Keys.Control,
            int keyHeldForMilliseconds = 500) 
            : this(new StandardDateTimeProvider(), new KeyPressedChecker(), controlVisibilityCheck, modifierKeyToCheckFor, keyHeldForMilliseconds)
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
            // Integer division: the default 500 ms hold gives a 100 ms minimum gap.
            _minimumProcessingInterval = _keyHeldForMilliseconds / 5;
        }

        public void Apply(Action<bool> applyTransparencyAction)
        {
            var now = _dateTimeProvider.UtcNow;
            var timeSinceLastCheck = now - _lastRun;

            // _lastRun moves only when the action runs, so the gap counts from the last applied
            // change, not the last poll; it starts at MinValue so the first poll always passes.
            if (timeSinceLastCheck.TotalMilliseconds > _minimumProcessingInterval)
            {
                var controlIsPressedThisTime = _keyPressedChecker.IsKeyPressed(_modifierKeyToCheckFor);

                if (controlIsPressedThisTime && _controlWasPressedLastTime)
                {
                    if (!_controlVisibilityCheck.Invoke())
                    {
                        return;
                    }

                    // With defaults: key first seen down at t=0, polls at 200 and 400 ms return
                    // here; at 600 ms the hold exceeds 500 and the action runs with true.
                    if ((now - _controlWasFirstPressed).TotalMilliseconds < _keyHeldForMilliseconds)
                    {
                        _controlWasPressedLastTime = true;
                        return;
                    }
                }
                else if (controlIsPressedThisTime && !_controlWasPressedLastTime)
                {
                    // A press while nothing is visible is not recorded, so the hold starts
                    // counting only once a control is visible.
                    if (_controlVisibilityCheck.Invoke())
                    {
                        _controlWasPressedLastTime = true;
                        _controlWasFirstPressed = now;
                    }

                    return;
                }
                else if (!controlIsPressedThisTime && _controlWasPressedLastTime)
                {
                    // A release after a tracked press falls through, so the action runs once with
                    // false.
                    _controlWasPressedLastTime = false;
                    _controlWasFirstPressed = DateTime.MaxValue;
                }
                else if (!controlIsPressedThisTime && !_controlWasPressedLastTime)
                {
                    _controlWasPressedLastTime = false;
                    _controlWasFirstPressed = DateTime.MaxValue;
                    // there's no need to reset because it means we're not in an interesting state

                    return;
                }

                applyTransparencyAction.Invoke(controlIsPressedThisTime);

                _lastRun = now;
            }
        }
    }
}
