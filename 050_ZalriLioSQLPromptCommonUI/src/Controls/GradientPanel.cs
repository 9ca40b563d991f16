/*
 * A panel whose background uses the themed tab-pane look when visual styles are available, and
 * otherwise draws a control-coloured fill with a two-tone line at the bottom. The renderer is
 * created once in the constructor; the paint code re-checks the visual-style conditions, so
 * turning themes off later falls back to the plain drawing.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Controls
{
	public class GradientPanel : Panel
	{
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.VisualStyles.VisualStyleRenderer _renderer;
		private bool _useVisualStyles = true;

		public GradientPanel()
		{
			if (Application.RenderWithVisualStyles && System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsSupported)
			{
				var element = System.Windows.Forms.VisualStyles.VisualStyleElement.Tab.Pane.Normal;
				if (System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsElementDefined(element))
				{
					_renderer = new System.Windows.Forms.VisualStyles.VisualStyleRenderer(element);
				}
			}

			InitializeComponent();
		}

		public bool UseVisualStyles
		{
			get => _useVisualStyles;
			set
			{
				if (_useVisualStyles != value)
				{
					_useVisualStyles = value;
					Invalidate();
				}
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			var g = e.Graphics;
			var rectangle = new Rectangle(0, 0, Width, Height);
			if (UseVisualStyles && _renderer != null && Application.RenderWithVisualStyles && System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsSupported)
			{
				// The pane is drawn 10 pixels past the top, left and right edges, so those borders
				// are clipped away. Its bottom edge lands exactly on the control's bottom.
				var bounds = new Rectangle(-10, -10, Width + 20, Height + 10);
				_renderer.DrawBackground(g, bounds, rectangle);
			}
			else
			{
				// The fill stops 2 pixels short of the bottom, leaving room for a dark line at
				// Height - 2 and a light line at Height - 1.
				g.FillRectangle(SystemBrushes.Control, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height - 2);
				g.DrawLine(SystemPens.ControlDark, 0, Height - 2, Width, Height - 2);
				g.DrawLine(SystemPens.ControlLightLight, 0, Height - 1, Width, Height - 1);
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			SuspendLayout();
			// GradientPanel
			BackColor = System.Drawing.Color.Transparent;
			ResumeLayout(false);

		}
	}
}
