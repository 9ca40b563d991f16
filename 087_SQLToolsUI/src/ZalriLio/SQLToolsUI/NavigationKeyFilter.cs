/*
 * Discards some key-down messages before any control receives them: Ctrl+Tab, F6, and Ctrl+Up or
 * Ctrl+Down. All other messages pass through unchanged.
 */
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using ZalriLio.Shared.Utils;
namespace ZalriLio.SQLToolsUI
{
	class NavigationKeyFilter : IMessageFilter
    {
        private const int WM_KEYDOWN = 0x0100;

        public bool PreFilterMessage(ref Message m)
        {
            int msg = m.Msg;

            if (msg == WM_KEYDOWN)
            {
                // The mask keeps only the key code, so modifiers are checked through
                // Control.ModifierKeys, which must be exactly Control; Ctrl+Shift+Tab is not
                // caught.
                var keyPressed = (Keys)(int)m.WParam & Keys.KeyCode;
                if ((keyPressed == Keys.Tab && Control.ModifierKeys == Keys.Control)
                    || keyPressed == Keys.F6)
                {
                    // Returning true consumes the message.
                    return true;
                }

                if (keyPressed == Keys.Up || keyPressed == Keys.Down)
                {
                    if (Control.ModifierKeys == Keys.Control)
                    {
                        return true;
                    }
                }
            }
            // Returning false lets the message reach its target normally.
            return false;
        }
    }
}
