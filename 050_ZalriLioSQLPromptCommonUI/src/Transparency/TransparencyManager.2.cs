/*
 * Makes registered popup controls see-through while a modifier key is held. The static constructor
 * sets up the shared control set and a KeyPressedTimer whose visibility check is true when any
 * registered control is visible. It then loads the UI options, watches them for changes, and hooks
 * Application.Idle, so each idle pass re-runs the check while transparent popups are enabled.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Metadata.Collections;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SQLPrompt.CommonUI.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Transparency
{
    internal static class TransparencyManager
    {
        private static readonly ConcurrentSet<ITransparentEnabledControl> s_Controls;
        private static readonly KeyPressedTimer s_KeyPressedTimer;
        private static readonly UIOptions s_UiOptions;

        static TransparencyManager()
        {
            s_Controls = new ConcurrentSet<ITransparentEnabledControl>();
            s_KeyPressedTimer = new KeyPressedTimer(
                controlVisibilityCheck: () => s_Controls.Any(c => c.Visible));
            s_UiOptions = OptionsBase.LoadOptions<UIOptions>();
            s_UiOptions.WatchForSettingsChanges();

            Application.Idle += (sender, args) => ApplyTransparency();
        }

        internal static void RegisterControls(params ITransparentEnabledControl[] controls)
        {
            Array.ForEach(controls, s_Controls.Add);
        }

        private static void ApplyTransparency()
        {
            if (!s_UiOptions.TransparentPopupsEnabled)
            {
                return;
            }

            s_KeyPressedTimer.Apply(ApplyTransparencyToControls);
        }

        private static void ApplyTransparencyToControls(bool isTransparent)
        {
            foreach (var control in s_Controls)
            {
                // Entries that are not WinForms controls, or are disposed, are dropped from the
                // set while it is being walked.
                if (control is Control winformsControl && !winformsControl.IsDisposed)
                {
                    ApplyTransparency(winformsControl, isTransparent);
                }
                else
                {
                    s_Controls.Remove(control);
                }
            }
        }

        private static void ApplyTransparency(Control control, bool isTransparent)
        {
            if (control is Form form)
            {
                // Forms use window opacity: 0.3 when transparent, 1 otherwise.
                var desiredOpacity = isTransparent ? 0.3 : 1;
                ApplyToFormIfNeeded(form, desiredOpacity);
            }
            else
            {
                // Other controls fade their background alpha instead: 255 * 0.3 = 76.5, which the
                // byte cast truncates to 76.
                var desiredAlpha = (byte)(isTransparent ? 255 * 0.3 : 255);
                ApplyToUserControlIfNeeded(control, desiredAlpha);
            }
        }

        private static void ApplyToFormIfNeeded(Form form, double desiredOpacity)
        {
            // The 0.01 tolerance stops a form whose opacity already matches from being reset and
            // repainted on every idle pass.
            if (Math.Abs(form.Opacity - desiredOpacity) > 0.01)
            {
                form.Opacity = desiredOpacity;
                form.Invalidate();
            }
        }

        private static void ApplyToUserControlIfNeeded(Control control, byte desiredAlpha)
        {
            // Repaints only when the alpha differs; the RGB channels of the existing back colour
            // are kept.
            if (desiredAlpha != control.BackColor.A)
            {
                var transparentColour = Color.FromArgb(desiredAlpha, control.BackColor);
                control.BackColor = transparentColour;
                control.Invalidate();
            }
        }
    }
}
