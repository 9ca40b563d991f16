/*
 * Attaches an ErrorProvider to a text box, so a validation function runs when the box is validated
 * and any error is cleared as soon as the text changes.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations
{
    internal static class ErrorProviderExtensions
    {
        public static void AttachControl(this ErrorProvider errorProvider, TextBox textBox, Func<string, ValidationResult> validationHandler)
        {
            errorProvider.SetIconAlignment(textBox, ErrorIconAlignment.MiddleLeft);
            textBox.TextChanged += (sender, e) => ClearError(errorProvider, textBox);
            textBox.Validated += (sender, e) => OnControlValidated(errorProvider, textBox, validationHandler);
        }

        private static void ClearError(ErrorProvider errorProvider, TextBox textBox)
        {
            errorProvider.SetError(textBox, string.Empty);
            textBox.BackColor = UIColors.TextBoxColor;
        }

        private static void OnControlValidated(ErrorProvider errorProvider, TextBox textBox, Func<string, ValidationResult> handler)
        {
            // The handler sees the current text. A valid result clears both the icon and the error
            // background; otherwise its message is shown and the background switches to the error
            // color.
            var result = handler(textBox.Text);

            if (result.IsValid)
            {
                ClearError(errorProvider, textBox);
                return;
            }

            errorProvider.SetError(textBox, result.Message);
            textBox.BackColor = UIColors.TextBoxErrorColor;
        }
    }
}
