/*
 * Holds one named text format (font, font style, format kind and text colour), keyed by GetName.
 * The segment owns its Font: the Tahoma 8.25 default, and any font passed to SetFont, is disposed
 * when it is replaced or when the segment is disposed.
 */
using System.Drawing;
using ZalriLio.Shared.Utils;

internal class HtmlSegment : DisposableBase
{
    private Font m_Font = new Font("Tahoma", 8.25f);
    private FontStyle m_FontStyle = FontStyle.Regular;
    private FormatKind m_Kind = FormatKind.Normal;
    private string m_Name = "";
    private Color m_TextColor = SystemColors.ControlText;

    public string GetName()
    {
        return m_Name;
    }

    public void SetName(string value)
    {
        m_Name = value;
    }

    public Color GetColor()
    {
        return m_TextColor;
    }

    public void SetColor(Color value)
    {
        m_TextColor = value;
    }

    public Font GetFont()
    {
        return m_Font;
    }

    /// <summary>
    /// The old font is disposed here unless it is the same instance. The segment takes over the new
    /// one and disposes it with itself.
    /// </summary>
    public void SetFont(Font value)
    {
        if (m_Font != null && !ReferenceEquals(m_Font, value))
        {
            m_Font.Dispose();
        }
        m_Font = value;
    }

    public FontStyle GetStyle()
    {
        return m_FontStyle;
    }

    public void SetStyle(FontStyle value)
    {
        m_FontStyle = value;
    }

    public FormatKind GetKind()
    {
        return m_Kind;
    }

    public void SetKind(FormatKind value)
    {
        m_Kind = value;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // SetFont(null) leaves m_Font null, so the guard keeps disposal from throwing in that
            // case.
            if (m_Font != null)
            {
                m_Font.Dispose();
            }
        }
        base.Dispose(disposing);
    }
}
