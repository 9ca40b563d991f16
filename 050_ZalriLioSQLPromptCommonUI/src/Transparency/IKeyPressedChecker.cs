/*
 * Reports whether a given WinForms key is pressed.
 */
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Transparency {
    internal interface IKeyPressedChecker {
        bool IsKeyPressed(Keys key);
    }
}
