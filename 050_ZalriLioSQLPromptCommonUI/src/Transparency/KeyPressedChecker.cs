/*
 * Reports whether the given modifier keys are held right now, using WinForms' live modifier-key
 * state; for a combined value, all of the keys must be held.
 */
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Transparency
{
    internal sealed class KeyPressedChecker : IKeyPressedChecker
    {
        public bool IsKeyPressed(Keys key)
        {
            return Control.ModifierKeys.HasFlag(key);
        }
    }
}
