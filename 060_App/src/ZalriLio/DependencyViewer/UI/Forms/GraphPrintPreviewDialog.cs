using System.Drawing;
using System.Windows.Forms;
using App.Controls;
using App.Core;

namespace ZalriLio.DependencyViewer.UI.Forms
{
	/// <summary>
	/// The print preview window PrintForm's Preview button opens: the diagram's pages on a
	/// PrintPreviewPanel (wheel to zoom, drag to pan), with Print, which closes it with OK so
	/// PrintForm prints, and Close. Written for this build from that caller; the original form is in
	/// no file.
	/// </summary>
	internal class GraphPrintPreviewDialog : Form
	{
		private readonly PrintPreviewPanel previewPanel = new PrintPreviewPanel();

		public GraphPrintPreviewDialog()
		{
			Text = "Print Preview";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(800, 600);
			previewPanel.Dock = DockStyle.Fill;
			previewPanel.BackColor = SystemColors.AppWorkspace;
			ToolStrip toolStrip = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
			toolStrip.Items.Add(new ToolStripButton("Print", null, delegate { DialogResult = DialogResult.OK; }));
			toolStrip.Items.Add(new ToolStripSeparator());
			toolStrip.Items.Add(new ToolStripButton("Close", null, delegate { DialogResult = DialogResult.Cancel; }));
			Controls.Add(previewPanel);
			Controls.Add(toolStrip);
		}

		public GraphPrintDocument Document
		{
			get { return previewPanel.Document; }
			set { previewPanel.Document = value; }
		}
	}
}
