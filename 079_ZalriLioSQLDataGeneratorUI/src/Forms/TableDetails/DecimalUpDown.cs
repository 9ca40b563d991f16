/*
 * Wraps a DomainUpDown so the user can edit a SqlDecimal that is held to the Precision and Scale
 * properties. Each text change is parsed with its group commas removed and truncated to fit
 * Precision and Scale. The item list is then rebuilt as the next step, the typed text and the
 * previous step, so the arrows move one step from whatever was typed. A valid change updates the
 * stored value and raises ValueChanged. Text that does not parse or fit is left alone until focus
 * leaves or validation runs, when it is reset to the last accepted value.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlTypes;

namespace ZalriLio.SQLDataGenerator.UI.Forms.TableDetails
{
    public partial class DecimalUpDown : UserControl
    {
        public DecimalUpDown()
        {
            this.InitializeComponent();
            // A single item gives the inner control a selection before any text has been parsed.
            domainUpDown.Items.Add("0");
            domainUpDown.SelectedIndex = 0;
        }

        public HorizontalAlignment TextAlign
        {
            get
            {
                return domainUpDown.TextAlign;
            }
            set
            {
                domainUpDown.TextAlign = value;
            }
        }

        public int Precision { get; set; }

        public int Scale { get; set; }

        public event EventHandler ValueChanged;

        SqlDecimal m_Value = new SqlDecimal(0);

        public SqlDecimal Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                // Null values are ignored, and so are values equal in number, precision and scale.
                // m_Value is stored before Text is set, so the TextChanged pass that follows
                // raises ValueChanged only when fitting to Precision and Scale changes the number.
                if(!value.IsNull && !(value == m_Value && value.Precision == m_Value.Precision && value.Scale == m_Value.Scale))
                {
                    m_Value = value;
                    this.domainUpDown.Text = DisplayDecimal(value);
                }
            }
        }

        /// <summary>
        /// Inserts a comma before each group of three digits left of the decimal point by counting
        /// down the characters left before it. For "-1234.5" the count starts at 5, and a comma
        /// follows the '1' when it reaches 3, giving "-1,234.5". The digit check keeps a comma from
        /// following a leading minus sign.
        /// </summary>
        static string DisplayDecimal(SqlDecimal next)
        {
            string str = next.ToString();
            int dotLocation = str.IndexOf('.');
            if (dotLocation == -1)
            {
                dotLocation = str.Length;
            }
            StringBuilder sb = new StringBuilder();
            foreach (char c in str)
            {
                sb.Append(c);
                dotLocation--;
                if (dotLocation > 0 && (dotLocation % 3) == 0 && char.IsDigit(c))
                    sb.Append(",");
            }
            return sb.ToString();
        }

        private void domainUpDown_SelectedItemChanged(object sender, EventArgs e)
        {
        }

        private void domainUpDown_TextChanged(object sender, EventArgs e)
        {
            string str = domainUpDown.Text;
            SqlDecimal oldValue = 0;
            try
            {
                oldValue = SqlDecimal.Parse(str.Replace(",", ""));
                oldValue = ConvertToPrecScale(oldValue, Precision, Scale);
            }
            catch
            {
                // Text that does not parse or does not fit Precision and Scale returns here,
                // leaving the items and the stored value unchanged.
                return;
            }

            DomainUpDown.DomainUpDownItemCollection duc = domainUpDown.Items;
            duc.Clear();
            try
            {
                // When Scale equals Precision there are no integer digits, so the step is one unit
                // in the last place, e.g. 0.001 for precision 3 and scale 3. Otherwise the step is
                // 1. A step that leaves the range throws, and that item is just omitted.
                SqlDecimal nextValue = (Scale == Precision) ? oldValue + new SqlDecimal((byte)Precision, (byte)Scale, true, 1, 0, 0, 0)
                                                            : oldValue + 1;
                nextValue = ConvertToPrecScale(nextValue, Precision, Scale);
                duc.Add(DisplayDecimal(nextValue));
            }
            catch
            {
            }
            duc.Add(str);
            // The index is taken before the previous step is added, so it points at the typed text
            // whether or not the next step was added.
            int index = duc.Count - 1;
            try
            {
                SqlDecimal prevValue = (Scale == Precision) ? oldValue - new SqlDecimal((byte)Precision, (byte)Scale, true, 1, 0, 0, 0)
                                                            : oldValue - 1;
                SqlDecimal nextValue = ConvertToPrecScale(prevValue, Precision, Scale);
                duc.Add(DisplayDecimal(nextValue));
            }
            catch
            {
            }
            domainUpDown.SelectedIndex = index;

            if (m_Value != oldValue)
            {
                m_Value = oldValue;
                if (ValueChanged != null)
                {
                    ValueChanged(this, EventArgs.Empty);
                }
            }
        }

        private void domainUpDown_Leave(object sender, EventArgs e)
        {
            // Replaces any unparsed or out-of-range text with the last accepted value.
            domainUpDown.Text = DisplayDecimal(m_Value);
        }

        /// <summary>
        /// Fits d by rebuilding its string: leading zeros are dropped, too many integer digits
        /// throw, and extra fraction digits are cut off, not rounded. For 12.345 with precision 5
        /// and scale 2 the parts become "0012" and "34", giving 12.34.
        /// </summary>
        SqlDecimal ConvertToPrecScale(SqlDecimal d, int prec, int scale)
        {
            bool positive = true;
            if (d < 0)
            {
                d = -d;
                positive = false;
            }
            int sizeBeforeDecPoint = prec - scale;
            string[] vals = d.ToString().Split('.');
            if (vals.Length == 1)
            {
                vals = new string[] { vals[0], "" };
            }

            vals[0] = vals[0].TrimStart('0');
            if (vals[0].Length > sizeBeforeDecPoint)
            {
                throw new ArgumentOutOfRangeException("d");
            }
            vals[0] = vals[0].PadLeft(sizeBeforeDecPoint + 1, '0');
            vals[1] = vals[1].PadRight(scale, '0');
            vals[1] = vals[1].Substring(0, scale);
            SqlDecimal dec = SqlDecimal.Parse(string.Join(".", vals));
            // The parsed value's unscaled data is reused with the requested precision and scale
            // and the saved sign.
            return new SqlDecimal((byte)prec, (byte)scale, positive, dec.Data);
        }

        private void domainUpDown_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Validation gets the same reset as losing focus.
            domainUpDown_Leave(sender, e);
        }
    }
}
