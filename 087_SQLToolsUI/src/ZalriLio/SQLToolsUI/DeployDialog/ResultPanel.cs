namespace ZalriLio.SQLToolsUI.DeployDialog
{
	using System.Windows.Forms;

	/// <summary>
	/// Shown under the banner when a deploy run ends: whether it worked, or why it could not start.
	/// </summary>
	public class ResultPanel : UserControl
	{
		private readonly Label m_DescriptionLabel = new Label();

		public ResultPanel()
		{
			m_DescriptionLabel.Dock = DockStyle.Fill;
			m_DescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			Controls.Add(m_DescriptionLabel);
		}

		public void SetDescription(string description)
		{
			m_DescriptionLabel.Text = description;
		}

		/// <summary>
		/// The deploy tool's exit codes 0 and 63 mean success, as DeployDialog reads them.
		/// </summary>
		public void SetExitCode(int exitCode)
		{
			SetDescription(exitCode == 0 || exitCode == 63 ? "Deployment succeeded." : string.Format("Deployment failed (exit code {0}).", exitCode));
		}
	}
}
