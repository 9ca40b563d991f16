/*
 * Hosts a deploy-step control in a filling, gray, right-padded panel, and swaps in a
 * caller-supplied step control when asked.
 */
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.DeployStepControl;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard
{
	public class DeployStepUserControlPanel : Panel
	{
		private DeployStepUserControl m_DeployStepUserControl;
		private IContainer components;

		public DeployStepUserControlPanel()
		{
			this.InitializeComponent();
		}

		public void UpdateDeployStepper(DeployStepUserControl deployStepUserControl)
		{
			var original = this.m_DeployStepUserControl;
			// This is decided before Clear, because Clear removes the old control and would make
			// Contains false. The old control is disposed only after the new one is added, and not
			// at all when the same instance is passed back.
			bool dropOriginal = original != null && original != deployStepUserControl && this.Controls.Contains(original);
			this.Controls.Clear();
			this.Controls.Add(deployStepUserControl);
			if (dropOriginal)
			{
				original.Dispose();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.m_DeployStepUserControl = new ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.DeployStepControl.DeployStepUserControl();
			this.m_DeployStepUserControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_DeployStepUserControl
			// 
			this.m_DeployStepUserControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_DeployStepUserControl.Location = new System.Drawing.Point(0, 0);
			this.m_DeployStepUserControl.Margin = new System.Windows.Forms.Padding(0);
			this.m_DeployStepUserControl.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
			this.m_DeployStepUserControl.Name = "m_DeployStepUserControl";
			this.m_DeployStepUserControl.Size = new System.Drawing.Size(250, 478);
			this.m_DeployStepUserControl.TabIndex = 2;
			// 
			// DeployStepUserControlPanel
			// 
			this.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Controls.Add(this.m_DeployStepUserControl);
			this.BackColor = HoneycombColors.Gray1;
			this.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
			this.m_DeployStepUserControl.ResumeLayout();
			this.ResumeLayout(false);

		}
	}
}
