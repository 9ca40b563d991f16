/*
 * Builds greyed-out image attributes. The matrix sets each of red, green and blue to 0.3R + 0.59G
 * + 0.11B and multiplies alpha by 0.3, so opaque red becomes translucent grey (0.3, 0.3, 0.3,
 * 0.3). Each property call returns a new object.
 */
using System.Drawing.Imaging;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
    class ImageAttributeUtils
    {
        public static ColorMatrix DisabledColourMatrix => new ColorMatrix(new[] {
            new[] { 0.3f, 0.3f, 0.3f, 0f, 0f },
            new[] { 0.59f, 0.59f, 0.59f, 0f, 0f },
            new[] { 0.11f, 0.11f, 0.11f, 0f, 0f },
            new[] { 0f, 0f, 0f, 0.3f, 0f },
            new[] { 0f, 0f, 0f, 0f, 1f }});

        public static ImageAttributes DisabledImageAttributes
        {
            get
            {
                var attributes = new ImageAttributes();
                attributes.SetColorMatrix(DisabledColourMatrix);
                return attributes;
            }
        }
    }
}
