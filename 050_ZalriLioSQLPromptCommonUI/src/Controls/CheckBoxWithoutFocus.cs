namespace ZalriLio.SQLPrompt.CommonUI.Controls
{
    using System;
    using System.Windows.Forms;

    class CheckBoxWithoutFocus : CheckBox
    {
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 33) //WM_MOUSEACTIVATE (when mouse is pressed over a control that's not in focus)
            {
                // Disabling keeps the checkbox from toggling itself on the click that follows;
                // ClickedOnMe toggles once, later, and re-enables it.
                Enabled = false;
                BeginInvoke(new MethodInvoker(ClickedOnMe));
                m.Result = new IntPtr(3); //prevent the form from being activated
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        private void ClickedOnMe()
        {
            Checked = !Checked;
            Enabled = true;
        }
    }
}
