/*
 * Numeric up-down control that fixes its auto-scale baseline at 6 by 13.
 */
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Controls
{
	public class NumericUpDownWithDpiScaling : NumericUpDown
	{
		public NumericUpDownWithDpiScaling()
		{
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		}
	}
}
