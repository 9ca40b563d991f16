/*
 * Reports whether a modifier key is currently held, using WinForms' ModifierKeys state.
 */
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Transparency
{
    internal sealed class KeyPressedChecker : IKeyPressedChecker
    {
        public bool IsKeyPressed(Keys key) => Control.ModifierKeys.HasFlag(key);
    }
}
