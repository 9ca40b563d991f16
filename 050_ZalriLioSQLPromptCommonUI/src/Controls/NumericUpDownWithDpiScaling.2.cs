/*
 * A NumericUpDown that sets its AutoScaleDimensions to 6 by 13 when constructed.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Controls
{
    public class NumericUpDownWithDpiScaling : System.Windows.Forms.NumericUpDown
    {
        public NumericUpDownWithDpiScaling()
        {
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        }
    }
}
