using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Honeycomb.Winforms;

namespace ZalriLio.SqlServer.SharedGUI.Forms.ConfirmSynchronization
{
	/// <summary>
	/// Asks before the wizard changes the target. Deploy Now gives OK; Cancel or closing the
	/// window gives Cancel, and then nothing is deployed.
	/// </summary>
	internal sealed class ConfirmSynchronizationDialog : BaseForm, IDialog
	{
		public ConfirmSynchronizationDialog()
		{
			var message = new Label
			{
				Dock = DockStyle.Fill,
				Padding = new Padding(20),
				Text = "The deployment will change the target. Are you sure you want to deploy now?"
			};
			var deployButton = new HoneycombButton { Text = "&Deploy Now", ButtonStyle = HoneycombButtonStyle.Primary, DialogResult = DialogResult.OK, Size = new Size(100, 27) };
			var cancelButton = new HoneycombButton { Text = "Cancel", ButtonStyle = HoneycombButtonStyle.Cancel, DialogResult = DialogResult.Cancel, Size = new Size(87, 27) };
			var buttonBar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 37, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(5, 5, 20, 5) };
			buttonBar.Controls.Add(cancelButton);
			buttonBar.Controls.Add(deployButton);

			Controls.Add(message);
			Controls.Add(buttonBar);
			AcceptButton = deployButton;
			CancelButton = cancelButton;
			ClientSize = new Size(440, 140);
			MaximizeBox = false;
			MinimizeBox = false;
			Text = "Confirm Deployment";
		}
	}
}
