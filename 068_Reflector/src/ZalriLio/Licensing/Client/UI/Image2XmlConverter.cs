/*
 * Rebuilds a 32-bit-per-pixel bitmap from an XML description. The public overloads find, under an
 * ImageDataCollection element, the first ImageData whose Resource attribute matches the requested
 * name. The internal overload then reads the size from that element, a pixel format and palette
 * colors from its DataList child, and run-length pixel data from its ImageDataInnerXml child, and
 * copies the expanded pixels into the locked bitmap. A null return means no match or a missing
 * part, while malformed numbers or unsupported formats throw.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml;

namespace ZalriLio.Licensing.Client.UI
{
    public static class Image2XmlConverter
    {
        public static Image XmlLoadImage(string xmlText, string resourceName)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xmlText);

            return XmlLoadImage(document, resourceName);
        }

        /// <summary>
        /// Only direct children of xmlDoc are searched for ImageDataCollection, so pass the
        /// XmlDocument itself or the node that holds the collection. When several ImageData
        /// elements share the name, the first one wins.
        /// </summary>
        public static Image XmlLoadImage(XmlNode xmlDoc, string resourceName)
        {
            // The inner loop casts every child to XmlElement, so comments or text between the
            // ImageData elements make it throw InvalidCastException.
            foreach (XmlNode node in xmlDoc.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element == null || element.Name != "ImageDataCollection")
                    continue;

                foreach (XmlElement element2 in element.ChildNodes)
                {
                    if (element2.Name == "ImageData")
                    {
                        if (element2.HasAttribute("Resource") && element2.GetAttribute("Resource") == resourceName)
                        {
                            return XmlLoadImage(element2);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Decodes one six-character block: appending "==" makes eight characters, which Base64
        /// decodes to four bytes. These are packed little-endian, so byte 0 lands in bits 0-7 and
        /// byte 3 in bits 24-31.
        /// </summary>
        private static int ConvertFromBase64(string base64)
        {
            string base64Str = base64 + "==";
            byte[] rvData = Convert.FromBase64String(base64Str);
            int value = 0;
            for (int i = 0; i < rvData.Length; ++i)
            {
                value |= rvData[i] << (i * 8);
            }

            return value;
        }

        /// <summary>
        /// Every pixel is written as four bytes below, so any other format is rejected with
        /// NotSupportedException.
        /// </summary>
        private static int BytesPerPixel(PixelFormat pixelFormat)
        {
            switch (pixelFormat)
            {
                case PixelFormat.Format32bppArgb:
                case PixelFormat.Format32bppPArgb:
                case PixelFormat.Format32bppRgb:
                    return 4;

                default:
                    throw new NotSupportedException("Only formats with 32 bits per pixel supported here.");
            }
        }

        internal static Image XmlLoadImage(XmlElement imageDataElement)
        {
            // Width and Height are read from the ImageData element itself. Null is returned if the
            // DataList or ImageDataInnerXml child is absent.
            XmlElement header = imageDataElement;
            XmlElement dataList = null;
            XmlElement imageData = null;

            foreach (XmlElement element in imageDataElement.ChildNodes)
            {
                switch (element.Name)
                {
                    case "ImageDataInnerXml":
                        imageData = element;
                        break;

                    case "DataList":
                        dataList = element;
                        break;
                }
            }

            if (imageData == null || header == null || dataList == null)
                return null;

            if (!dataList.HasAttribute("NumColors") ||
                !header.HasAttribute("Width") ||
                !header.HasAttribute("Height"))
                return null;

            // The NumColors attribute holds the numeric PixelFormat value; a non-numeric value
            // makes Int32.Parse throw FormatException.
            PixelFormat pixelFormat = (PixelFormat)Int32.Parse(dataList.GetAttribute("NumColors"));
            int width = Int32.Parse(header.GetAttribute("Width"));
            int height = Int32.Parse(header.GetAttribute("Height"));

            Bitmap image = new Bitmap(width, height, pixelFormat);

            //load up the palette
            int colorIndex = 0;
            // Palette returns a copy, so edits take effect only when it is assigned back below.
            ColorPalette palette = image.Palette;

            foreach (XmlElement element in dataList.ChildNodes)
            {
                if (element.Name == "Color")
                {
                    // Each Color's text is hexadecimal ARGB: "FF0000FF" parses to 0xFF0000FF,
                    // which FromArgb reads as opaque blue.
                    int encodedColor = Int32.Parse(element.FirstChild.InnerText, NumberStyles.HexNumber);
                    Color color = Color.FromArgb(encodedColor);

                    palette.Entries[colorIndex++] = color;
                }
            }

            // Formats without a palette have zero entries, so the assignment is skipped. Otherwise
            // every unlisted slot is filled with opaque black.
            if (palette.Entries.Length > 0)
            {
                //fill out the rest
                while (colorIndex < palette.Entries.Length)
                    palette.Entries[colorIndex++] = Color.FromArgb(0xff, 0, 0, 0);

                image.Palette = palette;
            }


            {
                BitmapData bitmapData = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.WriteOnly, image.PixelFormat);

                if (bitmapData == null)
                    return null;

                //find the size of bitmap in bytes
                int pixelSize = BytesPerPixel(image.PixelFormat);

                if (pixelSize == -1)
                    return null;

                // With four bytes per pixel, each row is width × 4 bytes and needs no padding. A
                // single buffer of width × height × 4 bytes therefore matches the locked bits.
                int imageSize = image.Width * image.Height * pixelSize;
                byte[] managedArray = new byte[imageSize];

                //iterate through the base 64 encoded strings

                int hae = 0;
                // The text is a sequence of runs, each made of six Base64 characters followed by a
                // decimal repeat count in brackets. hae is the read position and moves just past
                // each closing bracket. A run with count 3 writes its four bytes to three
                // consecutive pixels and advances i by 12.
                for (int i = 0; i < imageSize; )
                {
                    // read base 64 block in image data element
                    int encodedColor = ConvertFromBase64(imageData.InnerText.Substring(hae, 6));
                    // read number of times it's repeated
                    int count = Int32.Parse(imageData.InnerText.Substring(imageData.InnerText.IndexOf('[', hae) + 1, imageData.InnerText.IndexOf(']', hae) - imageData.InnerText.IndexOf('[', hae) - 1));
                    hae = imageData.InnerText.IndexOf(']', hae) + 1;

                    for (int cnt = 0; cnt < count; ++cnt, i += pixelSize)
                    {
                        // Bytes are stored lowest first, so a value 0xAARRGGBB lands in memory as
                        // blue, green, red, alpha.
                        managedArray[i + 0] = (byte)((encodedColor & 0x000000ff) >> 0);
                        managedArray[i + 1] = (byte)((encodedColor & 0x0000ff00) >> 8);
                        managedArray[i + 2] = (byte)((encodedColor & 0x00ff0000) >> 16);
                        managedArray[i + 3] = (byte)((encodedColor & 0xff000000) >> 24);
                    }
                }
                
                // The whole buffer is copied to Scan0 in one block before UnlockBits commits the
                // pixels.
                Marshal.Copy(managedArray, 0, bitmapData.Scan0, managedArray.Length);
                image.UnlockBits(bitmapData);
            }

            return image;
        }


    }
}
