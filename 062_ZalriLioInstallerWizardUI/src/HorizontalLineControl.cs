/*
 * Draws a 2-pixel-high horizontal separator. It always draws a dark line on the top pixel row.
 * When Draw3D is true, which is the default, it also draws a light line on the second row to give
 * an etched look.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.InstallerWizard.UI
{
	/// <summary>
	/// Represents a HorizontalLineControl
	/// </summary>
	internal class HorizontalLineControl : Control
	{
		#region Constructors

		public HorizontalLineControl()
		{
			Height = 2;
			m_Draw3D = true;
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
		}

		#endregion

		#region Properties

		private bool m_Draw3D;

		public bool Draw3D
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return m_Draw3D; }
			// Refresh repaints at once, so turning Draw3D on or off shows immediately.
			set { m_Draw3D = value; Refresh(); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Raises the HorizontalLineControl.Paint event
		/// </summary>
		/// <param name="e">An PaintEventArgs that contains the event data</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			using (Pen pen = new Pen(Color.FromKnownColor(KnownColor.ControlDark)))
			{
				// Width - 1 is the last pixel column, so for a 100-pixel-wide control the line
				// runs from x 0 to x 99.
				e.Graphics.DrawLine(pen, 0, 0, Width - 1, 0);
			}
			if (m_Draw3D)
			{
				using (Pen Brush3D = new Pen(Color.FromKnownColor(KnownColor.ControlLightLight)))
				{
					e.Graphics.DrawLine(Brush3D, 0, 1, Width - 1, 1);
				}
			}
		}

		/// <summary>
		/// Initializes the HorizontalLineControl as designed.
		/// </summary>
		private void InitializeComponent()
		{
			SuspendLayout();
			MaximumSize = new Size(0, 2);
			MinimumSize = new Size(0, 2);
			Size = new Size(0, 2);
			TabStop = false;
			ResumeLayout(false);
		}
		#endregion
	}
}
