/*
 * A text box that shows grey cue text while it is empty and enabled. The cue is a separate label
 * placed in the text box's parent and moved to the front. The location and size handlers keep it
 * over the text box. The label passes mouse button messages on to the text box, so clicks still
 * reach it. All of this is set up only at run time, so in the designer the label field stays null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Shared.SQL;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit
{
	public class CueBannerTextBox : TextBox
	{
	    public CueBannerTextBox()
	    {
	        if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
	        {
	            m_CueTextLabel = new InvisibleLabel(this)
	                                 {
	                                     AutoEllipsis = true,
	                                     BackColor = Color.Transparent,
	                                     Cursor = Cursors.IBeam,
	                                     ForeColor = SystemColors.ControlDark,
	                                     Name = "m_CueTextLabel"
	                                 };
	            ParentChanged += CueBannerTextBoxParentChanged;
	            LocationChanged += RepositionCueTextLabel;
	            SizeChanged += RepositionCueTextLabel;
	            TextChanged += CueBannerTextBoxTextChanged;
	            using (Graphics graphics = CreateGraphics())
	            {
	                float spaceWidth = graphics.MeasureString(" ", m_CueTextLabel.Font).Width;
	                // Left padding is two space widths in the label font; e.g. a 4-pixel space
	                // gives 8 pixels.
	                m_PaddingLeft = (int) (spaceWidth*2);
	            }
	            // Right padding keeps the label clear of a vertical scroll bar and the 3D border.
	            m_PaddingRight = SystemInformation.VerticalScrollBarWidth + SystemInformation.Border3DSize.Width;
	            Cursor = m_CueTextLabel.Cursor;
	        }
        }

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			// Null only when the control was built in the designer.
			if (m_CueTextLabel != null)
			{
				m_CueTextLabel.Visible = Enabled && Text == "";
			}
		}

		private void CueBannerTextBoxParentChanged(object sender, EventArgs e)
		{
			// Takes the label out of the previous parent's controls before it follows the text box
			// to a new one.
			if (m_CueTextLabel.Parent != null)
		    {
		        m_CueTextLabel.Parent.Controls.Remove(m_CueTextLabel);
		    }
		    // A removed text box has no parent, so the label simply stays detached.
		    if (Parent == null)
		    {
		        return;
		    }
		    Parent.Controls.Add(m_CueTextLabel);
			// Index 0 puts the label at the top of the z-order, so it draws above the text box.
			Parent.Controls.SetChildIndex(m_CueTextLabel, 0);
		}

		private void RepositionCueTextLabel(object sender, EventArgs e)
		{
			// Location is relative to the parent, as is the label's, so the label lands inside the
			// text box: right by the left padding and down by one 3D border height.
			Point topLeft = new Point(Location.X + m_PaddingLeft, Location.Y + SystemInformation.Border3DSize.Height);
			m_CueTextLabel.Location = topLeft;
			m_CueTextLabel.Width = Size.Width - m_PaddingLeft - m_PaddingRight;
			// Height leaves room for the top and bottom borders.
			m_CueTextLabel.Height = Size.Height - 2*SystemInformation.Border3DSize.Height;
		}

		private void CueBannerTextBoxTextChanged(object sender, EventArgs e)
		{
			// Same rule as OnEnabledChanged, so typing hides the cue and clearing the text shows
			// it again while enabled.
			m_CueTextLabel.Visible = Enabled && (Text == "");
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Only Control on its own as modifier matches, so Ctrl+Shift+A goes to the base
			// handling.
			if (e.Modifiers == Keys.Control && e.KeyCode == Keys.A)
			{
				SelectAll();
				return;
			}

			base.OnKeyDown(e);
		}

		internal string CueText
		{
			set
			{
				m_CueTextLabel.Text = value;
			}
		}

	    /// <summary>
	    /// Label that forwards mouse button messages to the control it was given.
	    /// </summary>
	    private class InvisibleLabel : Label
	    {
	        private readonly Control m_Upstream;

	        internal InvisibleLabel(Control upstream)
	        {
	            m_Upstream = upstream;
	        }

	        //allows mouse clicks to "fall through" to the underlying TextBox
	        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage")]
	        private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

	        protected override void WndProc(ref Message m)
	        {
	            int msg = m.Msg;
	            switch (msg)
	            {
	                case 0x201: //leftdown
	                case 0x202: //leftup
	                case 0x203: //dblclick
	                case 0x204: //rightdown
	                case 0x205: //rightup
	                case 0x206: //rightdblclick
	                    // The text box's reply becomes the label's result, and the label does no
	                    // default handling of these messages.
	                    m.Result = SendMessage(m_Upstream.Handle, m.Msg, m.WParam, m.LParam);
	                    break;
	                default:
	                    base.WndProc(ref m);
	                    break;
	            }
	        }
	    }

	    private Label m_CueTextLabel;
		private readonly int m_PaddingLeft;
		private readonly int m_PaddingRight;
	}
}
