/*
 * Shows a confirmation dialog with OK and Cancel before a saved project is launched in a partner
 * program. OK returns DialogResult.Yes and Cancel returns Cancel. Enter is routed the same way as
 * in LaunchPartnerProgram.
 */
using System.Windows.Forms;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Projects;

namespace ZalriLio.SQLToolsUI.Common
{
	public partial class LaunchPartnerProgramNoSave : Form
	{

        public LaunchPartnerProgramNoSave()
		{
			InitializeComponent();
			m_LaunchLabel.ForeColor = ApplicationConfiguration.Colors.LightGrayTextColor;
		}
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Modifiers are masked off, so any Enter combination triggers the active or accept
            // button, and the key is consumed.
            if ((keyData & Keys.KeyCode) == Keys.Return)
            {
                NativeUtils.InvokeButton(NativeUtils.ActiveControlIsButton(Controls), AcceptButton);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        public LaunchPartnerProgramNoSave(string partnerProgramDescriptiveName) :
			this()
		{
			m_CancelBtn.Text = Strings.LaunchPartnerProgram_CancelButtonText;
			m_OKButton.Text = Strings.LaunchPartnerProgram_OKButtonText;
            m_LaunchLabel.Text = string.Format(Strings.LaunchPartnerProgram_SavedProjectText, partnerProgramDescriptiveName);

			Text = string.Format(Strings.LaunchPartnerProgram_Title, partnerProgramDescriptiveName);

            // When the main form is minimized, the dialog centers on the screen instead of its
            // parent.
            if (ApplicationConfiguration.MainForm.WindowState == FormWindowState.Minimized)
            {
                StartPosition = FormStartPosition.CenterScreen;
            }
		}

	}
}
