using System;
using System.Linq;
using System.Text;

namespace ZalriLio.Shared.Utils
{
    public static class StringMathUtils
    {
        /// <summary>
        /// Converts the provided decimal string to scientific notation
        /// just as the Double.ToString("E") does.
        /// </summary>
        /// <param name="number">The decimal string to convert</param>
        /// <returns>The scientific notation of the converted decimal string</returns>
        public static string DecimalToScientific(string number)
        {
            if (number == null) throw new ArgumentNullException("number");

            bool negative = false;
            string work = number;
            // Worked examples: "123.450" gives "1.2345E2", "0.00123" gives "1.23E-3", "-500" gives
            // "-5E2", and "000" gives "0".
            if (work.StartsWith("+"))
            {
                work = work.Substring(1);
            }
            else if (work.StartsWith("-"))
            {
                negative = true;
                work = work.Substring(1);
            }

            // remove any leading 0's
            bool zero = false;
            if (work.StartsWith("0"))
            {
                zero = true;
                work = work.TrimStart('0');
            }
            // The index is taken after the leading zeros are trimmed. Trimming trailing zeros next
            // does not move it.
            var decimalIndex = work.IndexOf('.');
            // Trailing zeros are trimmed only when there is a decimal point, so the zeros in "500"
            // stay and still count toward the power.
            if (decimalIndex != -1 && work.EndsWith("0"))
            {
                zero = true;
                work = work.TrimEnd('0');
            }

            // move decimal to just after the first number and get the power
            int power;
            if (decimalIndex == 0)
            {
                var len = work.Length;
                work = work.Substring(1).TrimStart('0');
                // The power is minus the number of characters dropped: the point plus the leading
                // zeros. In ".00123" that is 3 characters, so the power is -3.
                power = -(len - work.Length);
            }
            else if (decimalIndex == -1)
            {
                // no decimal is the same as the power being the length of the string - 1
                power = work.Length - 1;
            }
            else
            {
                // move decimal to just after the first number
                power = decimalIndex - 1;
                work = work.Remove(decimalIndex, 1);
            }

            // Input made only of zeros, such as "000" or "0.0", becomes "0".
            if (work.Length == 0 & zero) return "0";
            if (work.Length == 0)
            {
                throw new ArgumentException("number");
            }

            // ensure all characters are numbers
            if (work.Any(c => !Char.IsNumber(c)))
            {
                throw new ArgumentException("number");
            }

            // put the result together
            StringBuilder sb = new StringBuilder();
            sb.Append(negative ? "-" : "");
            sb.Append(work[0]);
            // append the trailing part if there is any
            string trail = work.Replace(".", "").Substring(1).TrimEnd('0');
            if (trail.Length > 0)
            {
                sb.Append('.');
                sb.Append(trail);
            }

            sb.Append('E');
            sb.Append(power);

            string n = sb.ToString();
            if (n.Length == 0)
            {
                throw new ArgumentException("number");
            }

            return n;
        }
    }
}
