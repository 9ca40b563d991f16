using System.Windows.Forms;
using ZalriLio.Shared.Controls.Help;

namespace ZalriLio.SQLSourceControl.CommonUI.RGEUI
{
	internal partial class RGENotInstalledMessageBox : CommonUI.Forms.BaseFormWithButtons
	{
        public RGENotInstalledMessageBox(HelpSystem helpSystem, string htmlMessage)
        {
            InitializeComponent();
            // OK is both the accept and the cancel button, so Enter and Escape both close the box.
            AcceptButton = m_OkButton;
            CancelButton = m_OkButton;

            // This version's Html2RtfBox sends its links to the shared HelpSystem itself: no instance to set.
            // m_HtmlRtfBox.HelpSystem = helpSystem;

            m_HtmlRtfBox.HTML = htmlMessage;
            // Must run after InitializeComponent, because it resizes the text box and the form to
            // fit the converted HTML plus the button panel.
            SetTitleAndSize(htmlMessage);
        }
	}
}
