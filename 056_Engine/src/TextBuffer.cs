/*
 * Wraps a StringBuilder for building text, with AppendPadded writing a value into a fixed-width
 * column.
 */
using System.Text;

internal class TextBuffer
{
    private StringBuilder sb = new StringBuilder(100);

    public int Length
    {
        get { return sb.Length; } 
    }

    public void Clear()
    {
        sb.Length = 0;
    }

    public string ToText()
    {
        return sb.ToString();
    }

    public void Append(string str)
    {
        sb.Append(str);
    }

    public void AppendPadded(int length, string str)
    {
        if (length <= 0)
        {
            return;
        }
        // A column of width n holds at most n-1 characters plus a space. Width 10 with a
        // 12-character string gives its first 6 characters then "... ", and width 4 or less gives
        // only blanks.
        if (str.Length > length-1)
        {
            if (length <= 4)
            {
                sb.Append(new string(' ', length));
            }
            else
            {
                sb.Append(str.Substring(0, length-4));
                sb.Append("... ");
            }
        }
        else
        {
            sb.Append(str);
            sb.Append(new string(' ', length-str.Length));
        }
    }
}
