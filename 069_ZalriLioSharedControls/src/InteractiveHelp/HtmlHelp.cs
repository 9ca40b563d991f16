/*
 * Help content written as HTML. It is converted to RTF once, when the object is built, and the
 * conversion also reads a title and size from the document, falling back to the caller's defaults.
 * Display only assigns the stored RTF, so no parsing happens at show time.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Shared.Controls.InteractiveHelp.ConvertHtml2Rtf;

namespace ZalriLio.Shared.Controls.InteractiveHelp
{
    class HtmlHelp : FormattedHelp
    {
        private readonly string m_Rtf;

        /// <summary>
        /// Routed through the static ParseHtml because the base constructor needs the title and
        /// size before any constructor body runs. ParsedHtml carries all three results into the
        /// private constructor.
        /// </summary>
        public HtmlHelp(string html, Converter<string, Image> imageSource, string defaultTitle, Size defaultSize)
            : this(ParseHtml(html, imageSource, defaultTitle, defaultSize))
        {
        }

        private HtmlHelp(ParsedHtml parsedHtml)
            : base(parsedHtml.Title, parsedHtml.Size)
        {
            m_Rtf = parsedHtml.Rtf;
        }

        internal override void Display(RichTextBox richTextBox)
        {
            richTextBox.Rtf = m_Rtf;
        }

        private static ParsedHtml ParseHtml(string html, Converter<string, Image> source, string defaultTitle, Size defaultSize)
        {
            string title;
            Size size;
            var rtf = Html2Rtf.ConvertHtml2Rtf(html, out title, out size, source);

            if (String.IsNullOrEmpty(title))
                title = defaultTitle;

            // A negative dimension counts as unset; zero is kept. Each side falls back on its own:
            // parsed (-1,300) with default (400,200) gives (400,300).
            if (size.Height < 0)
                size.Height = defaultSize.Height;

            if (size.Width < 0)
                size.Width = defaultSize.Width;

            return new ParsedHtml(rtf, title, size);
        }

        /// <summary>
        /// Carries the converter's RTF, title and size together so the parse result fits through a
        /// single constructor call.
        /// </summary>
        private struct ParsedHtml
        {
            public readonly string Rtf;
            public readonly string Title;
            public readonly Size Size;

            public ParsedHtml(string rtf, string title, Size size)
            {
                Title = title;
                Rtf = rtf;
                Size = size;
            }
        }
    }
}
