using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications.HoneycombStyling;


namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications
{
	public partial class CommitNotificationInformationControl : CommitNotificationControl
	{
		private System.ComponentModel.IContainer components = null;
		private LinkLabelWithAnchorSupport m_MessageLabel;
		private PictureBox m_Icon;

		public CommitNotificationInformationControl()
		{
			InitializeComponent();
			m_Icon.Image = HoneycombStyle.GetImage(NotificationType);
		}

		public override HoneycombNotificationType NotificationType => HoneycombNotificationType.Info;

		public string Message
		{
			get => m_MessageLabel.Text;
			set => m_MessageLabel.Text = value;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				components?.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			m_MessageLabel = new LinkLabelWithAnchorSupport();
			m_Icon = new PictureBox();
			((System.ComponentModel.ISupportInitialize)m_Icon).BeginInit();
			SuspendLayout();
			// 
			// m_MessageLabel
			// 
			m_MessageLabel.AutoSize = true;
			m_MessageLabel.BackColor = Color.Transparent;
			m_MessageLabel.LinkArea = new LinkArea(0, 0);
			m_MessageLabel.Location = new Point(40, 11);
			m_MessageLabel.Name = "m_MessageLabel";
			m_MessageLabel.Size = new Size(105, 13);
			m_MessageLabel.TabIndex = 7;
			m_MessageLabel.Text = "[message goes here]";
			// 
			// m_Icon
			// 
			m_Icon.BackColor = Color.Transparent;
			m_Icon.Location = new Point(18, 10);
			m_Icon.Margin = new Padding(3, 6, 3, 6);
			m_Icon.Name = "m_Icon";
			m_Icon.Size = new Size(16, 16);
			m_Icon.SizeMode = PictureBoxSizeMode.AutoSize;
			m_Icon.TabIndex = 8;
			m_Icon.TabStop = false;
			// 
			// CommitNotificationInformationControl
			// 
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			Controls.Add(m_Icon);
			Controls.Add(m_MessageLabel);
			Name = "CommitNotificationInformationControl";
			Padding = new Padding(0, 4, 0, 3);
			Size = new Size(148, 35);
			((System.ComponentModel.ISupportInitialize)m_Icon).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion
	}
}
