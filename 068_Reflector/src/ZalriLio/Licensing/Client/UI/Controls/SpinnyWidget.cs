/*
 * Draws a spinner icon centred in its padded area, with optional wrapped text below it. The icon
 * is animated through a shared Spinner, or drawn as a still first frame when there is no Spinner,
 * when spinning is off, or in design mode. When a cover control is set and spinning is on, the
 * widget takes that control's location, size, anchor and dock, hides it and shows itself; turning
 * Spin off swaps the two back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Licensing.Client.UI;

namespace ZalriLio.Licensing.Client.UI.Controls
{
	public class SpinnyWidget : UserControl
	{
		private IContainer components;

		private Control m_CoverControl;

		private Spinner m_SpinnerDrawer;

		private string m_SpinText = "";

		private bool m_Spin = true;

		public bool Spin
		{
			set
			{
				m_Spin = value;
				if (!m_Spin && m_SpinnerDrawer != null)
				{
					// Removing the widget from the spinner's map stops its pending area from being
					// invalidated on later ticks.
					m_SpinnerDrawer.StopSpinning(this);
				}
				MaybeCoverControl();
				Invalidate();
			}
		}

		public string SpinText
		{
			get
			{
				return m_SpinText;
			}
			set
			{
				m_SpinText = value;
				Invalidate();
			}
		}

		public Spinner SpinnerDrawer
		{
			set
			{
				m_SpinnerDrawer = value;
			}
		}

		public SpinnyWidget()
		{
			InitializeComponent();
			DoubleBuffered = true;
		}

		private void SpinnyWidget_Paint(object sender, PaintEventArgs e)
		{
			int num = Width - Padding.Horizontal;
			int num2 = Height - Padding.Vertical;
			int num3 = Math.Min(num2, num);
			if (num3 > 32)
			{
				num3 = 32;
			}
			Size proposedSize;
			TextFormatFlags textFormatFlags = TextFormatFlags.HorizontalCenter | TextFormatFlags.WordBreak;
			if (!String.IsNullOrEmpty(SpinText))
			{
				// The text may wrap, but it is measured within half the content height.
				proposedSize = TextRenderer.MeasureText(SpinText, Font, new Size(num, num2 / 2), textFormatFlags);
			}
			else
			{
				proposedSize = new Size(0, 0);
			}
			// The square's side is the smaller content dimension capped at 32, and it is raised by
			// half the text height so icon and text sit centred together. For example, 200x100
			// content with 13-pixel text gives side 32 at (84, 28), and the text starts at y 60.
			Rectangle rectangle = new Rectangle(num / 2 - num3 / 2 + Padding.Left, num2 / 2 - num3 / 2 - proposedSize.Height / 2 + Padding.Top, num3, num3);
			if (m_SpinnerDrawer != null && m_Spin && !DesignMode)
			{
				m_SpinnerDrawer.DrawSpinner(this, e.Graphics, rectangle);
			}
			else
			{
				using (Bitmap stillFrame = Properties.Resources.Spinner0)
				{
					e.Graphics.DrawImage(stillFrame, rectangle);
				}
			}
			if (!String.IsNullOrEmpty(SpinText))
			{
				Rectangle rectangle2 = new Rectangle(num / 2 - proposedSize.Width / 2 + Padding.Left, rectangle.Bottom, proposedSize.Width, proposedSize.Height);
				TextRenderer.DrawText(e.Graphics, SpinText, Font, rectangle2, ForeColor, textFormatFlags);
			}
		}

		private void SpinnyWidget_Layout(object sender, LayoutEventArgs e)
		{
			MaybeCoverControl();
		}

		private void MaybeCoverControl()
		{
			if (m_CoverControl != null && !DesignMode)
			{
				if (m_Spin)
				{
					Location = m_CoverControl.Location;
					Size = m_CoverControl.Size;
					Anchor = m_CoverControl.Anchor;
					Dock = m_CoverControl.Dock;
					BringToFront();
					m_CoverControl.Visible = false;
					Visible = true;
				}
				else
				{
					Visible = false;
					m_CoverControl.Visible = true;
				}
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
			SuspendLayout();
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.Transparent;
			Name = "SpinnyWidget";
			Size = new Size(32, 32);
			Layout += SpinnyWidget_Layout;
			Paint += SpinnyWidget_Paint;
			ResumeLayout(false);
		}
	}
}
