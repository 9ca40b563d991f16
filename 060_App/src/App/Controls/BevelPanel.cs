using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace App.Controls
{
	internal class BevelPanel : UserControl
	{
		public enum BevelStyle
		{
			Rectangle,
			Rounded
		}

		private readonly Container components;

		private Color foreColor;

		private Color borderColor;

		private BevelStyle bevelShape = BevelStyle.Rounded;

		public override Color ForeColor
		{
			get
			{
				return foreColor;
			}
			set
			{
				foreColor = value;
				// Update forces an immediate repaint. BorderColor does not repaint, so a change
				// shows only on the next paint.
				Invalidate();
				Update();
			}
		}

		public Color BorderColor
		{
			get
			{
				return borderColor;
			}
			set
			{
				borderColor = value;
			}
		}

		public BevelStyle BevelShape
		{
			get
			{
				return bevelShape;
			}
			set
			{
				bevelShape = value;
				Invalidate();
			}
		}

		public BevelPanel()
		{
			foreColor = SystemColors.Window;
			BorderColor = SystemColors.ControlDark;
			InitializeComponent();
			// The panel is decorative and never takes focus.
			SetStyle(ControlStyles.Selectable, value: false);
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
			base.Name = "BevelPanel";
			base.Size = new Size(184, 184);
			base.Resize += BevelPanel_Resize;
			base.Paint += BevelPanel_Paint;
		}

		private void BevelPanel_Paint(object sender, PaintEventArgs e)
		{
			int leftEdge = 2;
			int topEdge = 2;
			int rightEdge = base.Width - 2;
			int bottomEdge = base.Height - 2;
			// Corner arc diameter in pixels. Edges sit 2 pixels inside the client area, so a
			// 184x184 panel spans 2..182.
			int diameter = 20;
			// Draws through a Graphics created from the window handle, not e.Graphics, so the
			// paint clip rectangle is not applied.
			using (Graphics graphics = Graphics.FromHwnd(Handle))
			{
				using Brush brush = new SolidBrush(BackColor);
				graphics.FillRectangle(brush, 0, 0, base.Width, base.Height);
				if (bevelShape == BevelStyle.Rectangle)
				{
					using (Brush brush2 = new SolidBrush(ForeColor))
					{
						graphics.FillRectangle(brush2, leftEdge - 2, topEdge, rightEdge, bottomEdge - 2);
					}
					using (Pen pen = new Pen(BorderColor, 1f))
					{
						graphics.DrawRectangle(pen, leftEdge - 2, topEdge, rightEdge, bottomEdge - 2);
					}
					return;
				}
				System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath(System.Drawing.Drawing2D.FillMode.Alternate);
				// Arcs are added clockwise from the top-right corner, so the path closes back at
				// the top-left. The extra line at 1203 covers the seam left between x=10 and x=20
				// on the top edge.
				graphicsPath.AddLine(diameter, topEdge, rightEdge - diameter, topEdge);
				graphicsPath.AddArc(rightEdge - diameter, topEdge, diameter, diameter, 270f, 90f);
				graphicsPath.AddArc(rightEdge - diameter, bottomEdge - diameter, diameter, diameter, 0f, 90f);
				graphicsPath.AddArc(leftEdge, bottomEdge - diameter, diameter, diameter, 90f, 90f);
				graphicsPath.AddArc(leftEdge, topEdge, diameter, diameter, 180f, 90f);
				using (Brush brush3 = new SolidBrush(foreColor))
				{
					graphics.FillPath(brush3, graphicsPath);
				}
				using Pen pen2 = new Pen(BorderColor, 1f);
				graphics.DrawPath(pen2, graphicsPath);
				graphics.DrawLine(pen2, diameter / 2, topEdge, diameter, topEdge);
			}
		}

		private void BevelPanel_Resize(object sender, EventArgs e)
		{
			// Repaints the whole panel, because corner positions depend on the full size.
			Invalidate();
		}
	}
}
