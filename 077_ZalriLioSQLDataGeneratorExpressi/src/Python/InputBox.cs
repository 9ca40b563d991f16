/*
 * Shows a modal dialog with a prompt, a single-line text box and OK/Cancel buttons, and hands the
 * edited text back through the ref argument along with the button result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Python
{
    public static class InputBox
    {
        public static DialogResult Show(string title, string promptText, ref string value)
        {
            var form = new Form();
            var label = new Label();
            var textBox = new TextBox();
            var buttonOk = new Button();
            var buttonCancel = new Button();
            form.Text = title;
            label.Text = promptText;
            textBox.Text = value;
            textBox.MaxLength = 50;
            buttonOk.Text = "OK";
            buttonCancel.Text = "Cancel";
            buttonOk.DialogResult = DialogResult.OK;
            buttonCancel.DialogResult = DialogResult.Cancel;
            label.SetBounds(9, 20, 372, 13);
            textBox.SetBounds(12, 36, 372, 20);
            buttonOk.SetBounds(228, 72, 75, 23);
            buttonCancel.SetBounds(309, 72, 75, 23);
            label.AutoSize = true;
            textBox.Anchor |= AnchorStyles.Right;
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            form.ClientSize = new Size(396, 107);
            form.Controls.AddRange(new Control[] { label, textBox, buttonOk, buttonCancel });
            // Width follows the auto-sized label but never drops below 300: a label ending at
            // x=450 gives 460, one ending at 250 gives 300.
            form.ClientSize = new Size(Math.Max(300, label.Right + 10), form.ClientSize.Height);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            // Enter triggers OK and Escape triggers Cancel, each closing the dialog with that
            // button's result.
            form.AcceptButton = buttonOk;
            form.CancelButton = buttonCancel;
            DialogResult dialogResult = form.ShowDialog();
            // Copied back whether the user pressed OK or Cancel, so callers must check the
            // returned result before trusting value.
            value = textBox.Text;
            form.Dispose();
            return dialogResult;
        }
    }
}
