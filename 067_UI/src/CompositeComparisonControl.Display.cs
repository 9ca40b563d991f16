using System.Text;
using ZalriLio.LogRescue.UI;

/// <summary>
/// CompositeComparisonControl's other half (in no file: written for this build from its callers):
/// shows the two values in the style chosen in the style combo, as text in an encoding, as bytes
/// or as pictures, and keeps the combo on the style shown.
/// </summary>
internal partial class CompositeComparisonControl
{
	private void DisplayInSelectedStyle()
	{
		Display(((StyleItem)(cboStyle.SelectedItem)).Style);
	}

	private void Display(BinaryStyle style)
	{
		switch (style)
		{
			case BinaryStyle.Binary:
				DisplayBinary();
				return;
			case BinaryStyle.Picture:
				DisplayImage();
				return;
		}
		Encoding encoding = style == BinaryStyle.UnicodeText ? Encoding.Unicode
			: (style == BinaryStyle.UTF8Text ? Encoding.UTF8 : Encoding.Default);
		textComparison1.Display(encoding.GetString(dataleft), encoding.GetString(dataRight));
		this.binaryComparison1.Visible = false;
		this.imageComparison1.Visible = false;
		this.textComparison1.Visible = true;
		SelectStyle((int)style + 1);
		this.Refresh();
	}

	/// <summary>
	/// Puts the style combo on the style shown; styles are counted from 1 in the combo's order
	/// (BinaryStyleComboFiller: ANSI text 1 ... binary 4, picture 5).
	/// </summary>
	private void SelectStyle(int style)
	{
		cboStyle.SelectedIndex = style - 1;
	}
}
