/*
 * Shows a three-step progress header with a title, one label and one marker image per step, and a
 * logo on the right. Setting State greys out the steps not yet reached and picks each step's
 * marker, and the Paint handler draws a thin grey separator along the bottom edge.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Resources;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.EncapsulateSP
{
	internal partial class EncapsulateSpHeader : UserControl
	{
		public EncapsulateSpHeader()
		{
			InitializeComponent();
		}

		public enum HeaderState
		{
			None,
			SpecifyName,
			ChoseSourceScriptModification,
			ViewScript
		}

		/// <summary>
		/// Starts as None, which matches no case in the switch, so the labels keep their designer
		/// colours and the markers stay empty; assigning None later leaves whatever the previous
		/// state drew.
		/// </summary>
		private HeaderState _state;

		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
		[System.ComponentModel.Description("Sets the state of the header.")]
		[System.ComponentModel.Category("Custom")]
		public HeaderState State
		{
			get { return _state; }
			set
			{
				_state = value;

				var img = Images.Tick;
				var circle = Images.RedBlob;

				// Earlier steps get the tick, the current step gets the red blob, and later steps
				// get grey text and no image; for example, ChoseSourceScriptModification ticks
				// step 1, puts the blob on step 2 and greys step 3.
				switch (_state)
				{
					case HeaderState.SpecifyName:
						lblStep1.ForeColor = SystemColors.ControlText;
						lblStep2.ForeColor = SystemColors.GrayText;
						lblStep3.ForeColor = SystemColors.GrayText;

						pbStep1.Image = circle;
						pbStep2.Image = null;
						pbStep3.Image = null;
						break;

					case HeaderState.ChoseSourceScriptModification:
						lblStep1.ForeColor = SystemColors.ControlText;
						lblStep2.ForeColor = SystemColors.ControlText;
						lblStep3.ForeColor = SystemColors.GrayText;

						pbStep1.Image = img;
						pbStep2.Image = circle;
						pbStep3.Image = null;
						break;

					case HeaderState.ViewScript:
						lblStep1.ForeColor = SystemColors.ControlText;
						lblStep2.ForeColor = SystemColors.ControlText;
						lblStep3.ForeColor = SystemColors.ControlText;

						pbStep1.Image = img;
						pbStep2.Image = img;
						pbStep3.Image = circle;
						break;
				}
			}
		}

		private void pHorizontalLine_Paint(object sender, PaintEventArgs e)
		{
			var g = e.Graphics;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			// Size is the whole header's size, not the panel's. For a width of 620 the line runs
			// from x 10 to 600 at y 0, inside the 1-pixel-high panel.
			g.DrawLine(Pens.LightGray, 10, 0, Size.Width - 20, 0);
		}
	}
}
