/*
 * Pairs a token's text with the display color chosen for it; the color is fixed at construction,
 * while the text can be replaced afterwards.
 */
using System;
using System.Drawing;

namespace ZalriLio.Shared.Controls.SQL.SQLLexer
{
    /// <summary>
    /// ColoredToken is a piece of text with a color
    /// </summary>
    public class ColoredToken
    {
        private String m_Text;
        private readonly Color m_Color;
        
        public String Text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }

        public Color Color
        {
            get
            {
                return this.m_Color;
            }
        }

        public ColoredToken(String s, Color c)
        {
            m_Text = s;
            m_Color = c;
        }

        /// <summary>
        /// Uses Color.Name, so a blue token prints as "&lt;Blue&gt;SELECT".
        /// </summary>
        public override string ToString()
        {
            return "<" + this.m_Color.Name + ">" + m_Text;
        }
    }
}
