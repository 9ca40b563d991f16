/*
 * Makes registered popups see-through while Ctrl is held for half a second, if the
 * transparent-popups UI option is on. Options are read once in the constructor. Every WinForms
 * idle event runs the KeyPressedTimer. Its callback sets forms to 30% opacity and other controls
 * to a lower back-colour alpha, or restores them to fully opaque. Entries that aren't WinForms
 * Controls, or that are disposed, are dropped from the set when the callback reaches them.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Metadata.Collections;
using ZalriLio.SqlPrompt.Options.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Transparency
{
    public sealed class TransparencyManager
    {
        /// <summary>
        /// A concurrent set, so registering a control twice keeps one entry.
        /// </summary>
        private readonly ConcurrentSet<ITransparentEnabledControl>
            _controls = new ConcurrentSet<ITransparentEnabledControl>();

        private readonly KeyPressedTimer _keyPressedTimer;
        private readonly UIOptions _uiOptions;

        public TransparencyManager(IUIOptionsLoader uiOptionsLoader)
        {
            // The timer starts timing a Ctrl hold only while at least one registered control is
            // visible.
            _keyPressedTimer = new KeyPressedTimer(() => _controls.Any(c => c.Visible), Keys.Control, 500);
            _uiOptions = uiOptionsLoader.Load();

            // Idle fires when the UI thread's message queue empties, so the key state is polled
            // without a separate timer. The KeyPressedTimer throttle limits how often the controls
            // are touched.
            Application.Idle += (sender, args) => ApplyTransparency();
        }

        internal void RegisterControls(params ITransparentEnabledControl[] controls)
        {
            Array.ForEach(controls, _controls.Add);
        }

        private void ApplyTransparency()
        {
            // The option was loaded once in the constructor, so a change to it made later doesn't
            // reach this check.
            if (!_uiOptions.TransparentPopupsEnabled) return;

            _keyPressedTimer.Apply(ApplyTransparencyToControls);
        }

        private void ApplyTransparencyToControls(bool isTransparent)
        {
            foreach (var controlObj in _controls)
                if (controlObj is Control controlToApplyTo && !controlToApplyTo.IsDisposed)
                    ApplyTransparency(controlToApplyTo, isTransparent);
                else
                    _controls.Remove(controlObj);
        }

        private static void ApplyTransparency(Control control, bool isTransparent)
        {
            if (control is Form form)
            {
                // A form changes its whole window's opacity.
                var desiredOpacity = isTransparent ? 0.30 : 1.0;
                ApplyToFormIfNeeded(form, desiredOpacity);
            }
            else
            {
                // Other controls only change their back-colour alpha: 76.5 is cast to the byte 76
                // (about 30% of 255), and the opaque value is 255.
                var desiredAlpha = (byte)(isTransparent ? 76.5 : 255.0);
                ApplyToUserControlIfNeeded(control, desiredAlpha);
            }
        }

        private static void ApplyToFormIfNeeded(Form form, double desiredOpacity)
        {
            // Skips the set and the repaint when the opacity is already within 0.01 of the target,
            // which is the case on every repeat call while the state holds.
            if (Math.Abs(form.Opacity - desiredOpacity) <= 0.01) return;

            form.Opacity = desiredOpacity;
            form.Invalidate();
        }

        private static void ApplyToUserControlIfNeeded(Control control, byte desiredAlpha)
        {
            if (desiredAlpha == control.BackColor.A) return;

            // FromArgb with a base colour keeps its RGB and replaces only the alpha.
            Color newColor = Color.FromArgb(desiredAlpha, control.BackColor);
            control.BackColor = newColor;
            control.Invalidate();
        }
    }
}
