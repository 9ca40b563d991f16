/*
 * Sets a tab button's look from a TabState (background image, text colour, cursor and visibility),
 * then records the state name in the button's Tag. A call made off the control's thread is first
 * sent to that thread, so callers may report state changes from any thread.
 */
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Properties;

namespace ZalriLio.SQLSourceControl.CommonUI.Tabs
{
    internal sealed class TabButtonStyler
    {
        public void StyleButton(Control button, TabState state)
        {
            if(button.InvokeRequired)
            {
                // Runs this same method again on the thread that owns the control; Invoke waits
                // for it to finish, and the return keeps the styling from also running on the
                // calling thread.
                button.Invoke(new System.Action(() => StyleButton(button, state)));
                return;
            }

            switch (state)
            {
                case TabState.Selected:
                    button.BackgroundImage = Properties.Resources.selected_tab;
                    button.ForeColor = Color.White;
                    button.Cursor = Cursors.Default;
                    button.Visible = true;
                    break;
                case TabState.Unselected:
                    button.BackgroundImage = null;
                    button.ForeColor = Color.FromArgb(200, 200, 200);
                    button.Cursor = Cursors.Hand;
                    button.Visible = true;
                    break;
                case TabState.Disabled:
                    button.BackgroundImage = null;
                    button.ForeColor = Color.FromArgb(150, 150, 150);
                    button.Cursor = Cursors.Default;
                    button.Visible = true;
                    break;
                // Hidden only hides the button, so its image, colour and cursor stay as the
                // previous state left them.
                case TabState.Hidden:
                    button.Visible = false;
                    break;
            }
            // Tag is set for every state, even a value outside the four cases, which otherwise
            // leaves the button unchanged.
            button.Tag = state.ToString();
        }
    }
}
