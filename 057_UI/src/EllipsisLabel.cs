/*
 * A label that paints its own text through a StringFormat, so a Trimming mode such as ellipsis can
 * apply. On every paint OnPaint builds a new format from the label's alignment, right-to-left,
 * mnemonic and auto-size settings. It then draws the text normally or in the disabled style and
 * disposes the format.
 */
using System.Drawing;
using System.Windows.Forms;

internal sealed class EllipsisLabel : Label
{
	/// <summary>
	/// None by default, so text is only clipped at the bounds until a trimming mode is set.
	/// </summary>
	private StringTrimming trimming = StringTrimming.None;

	protected override void OnPaint(PaintEventArgs e)
	{
		// When the label is disabled, the colour comes from BackColor, which DrawStringDisabled
		// uses as the base for the disabled look.
		Color color = e.Graphics.GetNearestColor(Enabled ? ForeColor : BackColor);
		StringFormat sf = getStringFormat();
		if (Enabled)
		{
			using (Brush brush = new SolidBrush(color))
			{
				e.Graphics.DrawString(Text,Font,brush,ClientRectangle,sf);
			}
		}
		else
			ControlPaint.DrawStringDisabled(e.Graphics,Text,Font,color,ClientRectangle,sf);
		// The format is created for each paint and released here after drawing.
		sf.Dispose();
	}

	/// <summary>
	/// A new value shows on the next repaint; setting it does not redraw the label.
	/// </summary>
	internal StringTrimming Trimming
	{
		get { return trimming; }
		set { trimming = value; }
	}
	private StringFormat getStringFormat()
	{
		StringFormat stringFormat = new StringFormat();
		stringFormat.Trimming = trimming;
		// Maps the nine ContentAlignment values. The vertical part sets LineAlignment and the
		// horizontal part sets Alignment: Near for top or left, Center for middle, Far for bottom
		// or right.
		switch (TextAlign)
		{
			case ContentAlignment.TopLeft:
				stringFormat.LineAlignment = StringAlignment.Near;
				stringFormat.Alignment = StringAlignment.Near;
				break;
			case ContentAlignment.TopCenter:
				stringFormat.LineAlignment = StringAlignment.Near;
				stringFormat.Alignment = StringAlignment.Center;
				break;
			case ContentAlignment.TopRight:
				stringFormat.LineAlignment = StringAlignment.Near;
				stringFormat.Alignment = StringAlignment.Far;
				break;
			case ContentAlignment.MiddleLeft:
				stringFormat.LineAlignment = StringAlignment.Center;
				stringFormat.Alignment = StringAlignment.Near;
				break;
			case ContentAlignment.MiddleCenter:
				stringFormat.LineAlignment = StringAlignment.Center;
				stringFormat.Alignment = StringAlignment.Center;
				break;
			case ContentAlignment.MiddleRight:
				stringFormat.LineAlignment = StringAlignment.Center;
				stringFormat.Alignment = StringAlignment.Far;
				break;
			case ContentAlignment.BottomLeft:
				stringFormat.LineAlignment = StringAlignment.Far;
				stringFormat.Alignment = StringAlignment.Near;
				break;
			case ContentAlignment.BottomCenter:
				stringFormat.LineAlignment = StringAlignment.Far;
				stringFormat.Alignment = StringAlignment.Center;
				break;
			case ContentAlignment.BottomRight:
				stringFormat.LineAlignment = StringAlignment.Far;
				stringFormat.Alignment = StringAlignment.Far;
				break;
		}
		// LineLimit draws only whole lines that fit, so a partly visible last line is left out.
		stringFormat.FormatFlags |= StringFormatFlags.LineLimit;
		if (RightToLeft ==RightToLeft.Yes)
			stringFormat.FormatFlags|=StringFormatFlags.DirectionRightToLeft;
		// Without mnemonics an ampersand is drawn as is. With mnemonics, ShowKeyboardCues decides
		// whether the underline is shown or hidden.
		if (!UseMnemonic)
			stringFormat.HotkeyPrefix=System.Drawing.Text.HotkeyPrefix.None;
		else if (ShowKeyboardCues)
			stringFormat.HotkeyPrefix=System.Drawing.Text.HotkeyPrefix.Show;
		else
			stringFormat.HotkeyPrefix=System.Drawing.Text.HotkeyPrefix.Hide;
		// Auto-sized labels count trailing spaces when the text is measured.
		if (AutoSize)
			stringFormat.FormatFlags |=StringFormatFlags.MeasureTrailingSpaces;

		return stringFormat;
	}

}
