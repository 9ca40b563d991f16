using System.Windows.Forms;
using ZalriLio.Shared.Controls.InteractiveHelp;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors
{
    public partial class ErrorMessageDialog : BaseDialogForm
    {
        /// <summary>
        /// Only reached through the static Show methods. CancelButton is also the OK button, so
        /// Escape and Enter both close the dialog with DialogResult.OK.
        /// </summary>
        private ErrorMessageDialog(string title, string htmlText)
        {
            InitializeComponent();
            Text = title;
            htmlErrorMessage.HTML = htmlText;
            CancelButton = _oK;
        }

        /// <summary>
        /// <para>Shows a dialog containing the given error message.</para>
        /// <para>The message in the dialog will be automatically word-wrapped.
        /// You may include line breaks (without any tags).</para>
        /// </summary>
        public static void ShowPlainTextErrorMessage(string title, string plainText)
            => ShowHtmlErrorMessage(title, Html.WrapText(plainText));

        /// <summary>
        /// <para>Shows a dialog containing the given error message.</para>
        /// </summary>
        public static void ShowHtmlFragmentErrorMessage(string title, string htmlFragment)
            => ShowHtmlErrorMessage(title, Html.WrapBody(htmlFragment));

        /// <summary>
        /// Blocks until the user closes the dialog; the form is disposed when the using block
        /// exits.
        /// </summary>
        private static void ShowHtmlErrorMessage(string title, string htmlPage)
        {
            using (var errorDialog = new ErrorMessageDialog(title, htmlPage))
            {
                errorDialog.ShowDialog();
            }
        }
    }
}
