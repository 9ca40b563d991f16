/*
 * Converts a Bitmap to an XML string and back. WriteImage stores the width, height, pixel format
 * and palette. It then packs the pixel bytes, without stride padding, into 3-byte groups and
 * run-length encodes equal neighbouring groups, each as a six-character base64 code followed by a
 * bracketed count. ToXmlString wraps this in a NetworkImageSender root. LoadImageFromXml and
 * FindImage find the Image element by Name, and ReadImage reverses the encoding after checking
 * sizes and run lengths. Pixel formats for which getSizePerPixel has no size are not converted in
 * either direction.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Xml;

internal class NetworkImageXml
{
    private NetworkImageXml()
    {
    }

    public static string ToXmlString(Bitmap toSend, string name)
    {
        XmlDocument document = new XmlDocument();

        XmlElement root = document.CreateElement("NetworkImageSender");
        document.AppendChild(root);

        // The root must be appended first, because WriteImage attaches the image to
        // DocumentElement.
        WriteImage(toSend, document, name);
        return document.OuterXml;
    }


    public static Image LoadImageFromXml(string xml, string name)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xml);
        return FindImage(doc, name);
    }

    public static Image FindImage(XmlDocument doc, string name)
    {
        // Only direct children of a NetworkImageSender root are searched; the first Image with a
        // matching Name is returned, and null if none matches.
        foreach (XmlElement root in doc.ChildNodes)
            if (root.Name == "NetworkImageSender")
                foreach (XmlElement child in root.ChildNodes)
                    if (child.Name == "Image" && child.HasAttribute("Name") && child.GetAttribute("Name") == name)
                        return ReadImage(child);

        return null;
    }


    /// <summary>
    /// Splits the low 24 bits into four 6-bit values, one per byte. Four bytes encode to eight
    /// base64 characters ending in "==", and trimming those leaves six. For example, 0x41 gives
    /// bytes 1,1,0,0, then "AQEAAA==", then "AQEAAA".
    /// </summary>
    private static string encode(int n)
    {
        byte[] data = {
                         (byte)((n & 0x3F))
                         , (byte)((n >> 6) & 0x3F)
                         , (byte)((n >> 12) & 0x3F)
                         , (byte)((n >> 18) & 0x3F)};

        string data2 = Convert.ToBase64String(data);
        return data2.Substring(0, data2.Length - 2);
    }

    /// <summary>
    /// Inverse of encode: restoring "==" yields four bytes whose 6-bit values are shifted back into
    /// place, so "AQEAAA" gives 1 | 1&lt;&lt;6 = 0x41.
    /// </summary>
    private static int decode(string s)
    {
        string toDecode = s + "==";
        byte[] output = Convert.FromBase64String(toDecode);
        int result = 0;

        for (int i = 0; i < output.Length; ++i)
            result |= ((int)output[i]) << (6 * i);

        return result;
    }

    /// <summary>
    /// Bytes per pixel for the formats handled here; -1 marks any other format, including indexed
    /// ones, as unsupported.
    /// </summary>
    static int getSizePerPixel(PixelFormat format)
    {
        switch (format)
        {
            case PixelFormat.Format16bppArgb1555:
            case PixelFormat.Format16bppGrayScale:
            case PixelFormat.Format16bppRgb555:
            case PixelFormat.Format16bppRgb565:
                return 2;

            case PixelFormat.Format24bppRgb:
                return 3;

            case PixelFormat.Format32bppArgb:
            case PixelFormat.Format32bppPArgb:
            case PixelFormat.Format32bppRgb:
                return 4;

            case PixelFormat.Format48bppRgb:
                return 6;

            case PixelFormat.Format64bppArgb:
            case PixelFormat.Format64bppPArgb:
                return 8;

            default:
                return -1;
        }
    }
    /// <summary>
    /// Expects the Image element itself; when several Palette or ImageData children exist, the last
    /// of each is used.
    /// </summary>
    internal static Image ReadImage(XmlElement root)
    {
        XmlElement imageElement = root;
        XmlElement paletteElement = null;
        XmlElement imagedataElement = null;
        foreach (XmlElement curChild in root.ChildNodes)
            switch (curChild.Name)
            {
                case "Palette":
                    paletteElement = curChild;
                    break;
                case "ImageData":
                    imagedataElement = curChild;
                    break;
            }

        if (imageElement == null || paletteElement == null || imagedataElement == null)
            return null;
        if (!paletteElement.HasAttribute("PixelFormat") || !imageElement.HasAttribute("Width") ||
            !imageElement.HasAttribute("Height"))
            return null;
        // int.Parse throws on non-numeric attribute text, and the exception is not caught here.
        PixelFormat format = (PixelFormat)int.Parse(paletteElement.GetAttribute("PixelFormat"));
        int width = int.Parse(imageElement.GetAttribute("Width"));
        int height = int.Parse(imageElement.GetAttribute("Height"));

        if (width <= 0 || height <= 0)
            return null;

        int formatPixelSize = getSizePerPixel(format);
        // Multiplying as long keeps the size check from overflowing, so 50000 x 50000 at 4 bytes
        // (10^10) is rejected.
        if (formatPixelSize == -1 || (long)width * height * formatPixelSize > int.MaxValue)
            return null;

        Bitmap toReturn = new Bitmap(width, height, format);

        int colorCount = 0;
        ColorPalette pal = toReturn.Palette;

        foreach (XmlElement curElem in paletteElement.ChildNodes)
            if (curElem.Name == "C")
            {
                // Each C element holds an ARGB value as the hex text written by WriteImage.
                int colour = int.Parse(curElem.FirstChild.InnerText, System.Globalization.NumberStyles.HexNumber);
                Color color = Color.FromArgb(colour);

                // More C entries than the new bitmap's palette holds makes the whole read fail.
                if (colorCount >= pal.Entries.Length)
                    return null;

                pal.Entries[colorCount++] = color;
            }
        ;

        for (; colorCount < pal.Entries.Length; colorCount++)
            pal.Entries[colorCount++] = Color.FromArgb(255, 0, 0, 0);

        // The Palette getter returns a copy, so edits take effect only when it is assigned back.
        toReturn.Palette = pal;

        BitmapData data = toReturn.LockBits(new Rectangle(0, 0, toReturn.Width, toReturn.Height), ImageLockMode.WriteOnly, toReturn.PixelFormat);
        if (data == null)
            return null;

        int sizeOfPixel = getSizePerPixel(toReturn.PixelFormat);
        if (sizeOfPixel == -1)
            return null;

        int rowBytes = toReturn.Width * sizeOfPixel;
        // Rounded up to whole 3-byte groups, matching the padding added by WriteImage.
        int count = (rowBytes * toReturn.Height + 2) / 3 * 3;

        byte[] pixels = new byte[count];

        int inputIndex = 0;

        for (int i = 0; i < count; )
        {
            // Each run is six encoded characters followed by "[n]", so "AQEAAA[3]" writes the
            // bytes 0x41,0,0 three times.
            int output = decode(imagedataElement.InnerText.Substring(inputIndex, 6));
            int repetitions = int.Parse(imagedataElement.InnerText.Substring(imagedataElement.InnerText.IndexOf('[', inputIndex) + 1,
                imagedataElement.InnerText.IndexOf(']', inputIndex) - imagedataElement.InnerText.IndexOf('[', inputIndex) - 1));
            inputIndex = imagedataElement.InnerText.IndexOf(']', inputIndex) + 1;

            // A run must be positive and fit in the whole 3-byte groups left, (count - i) / 3, so
            // the loop always advances and never writes past the buffer.
            if (repetitions <= 0 || repetitions > (count - i) / 3)
            {
                toReturn.UnlockBits(data);
                return null;
            }

            for (int j = 0; j < repetitions; ++j)
            {
                // Low byte first, matching the order in which WriteImage packs each group.
                pixels[i] = (byte)(output & 0xFF);
                pixels[i + 1] = (byte)((output >> 8) & 0xFF);
                pixels[i + 2] = (byte)((output >> 16) & 0xFF);

                i += 3;
            }
        }

        // The buffer is filled completely before it is copied row by row into the locked bitmap memory.
        for (int row = 0; row < toReturn.Height; ++row)
            System.Runtime.InteropServices.Marshal.Copy(pixels, row * rowBytes, new IntPtr(data.Scan0.ToInt64() + (long)row * data.Stride), rowBytes);

        // Every successful path ends by unlocking the bitmap before returning it.
        toReturn.UnlockBits(data);

        return toReturn;
    }

    internal static void WriteImage(Bitmap toAdd, XmlDocument toAddTo, string name)
    {
        XmlElement container = toAddTo.CreateElement("Image");
        container.SetAttribute("Name", name);
        container.SetAttribute("Width", toAdd.Width.ToString());
        container.SetAttribute("Height", toAdd.Height.ToString());

        // PrependChild places the new image before any Image already in the root.
        toAddTo.DocumentElement.PrependChild(container);

        XmlElement paletteElement = toAddTo.CreateElement("Palette");
        paletteElement.SetAttribute("PixelFormat", ((int)toAdd.PixelFormat).ToString());

        int numColors = 0;

        foreach (Color c in toAdd.Palette.Entries)
        {
            numColors++;
            XmlElement pe = toAddTo.CreateElement("C");
            // ToArgb can be negative; "{0:x}" writes it as eight hex digits, and int.Parse with
            // HexNumber reads it back as the same negative value.
            XmlText toStore = toAddTo.CreateTextNode(string.Format("{0:x}", c.ToArgb()));
            paletteElement.AppendChild(pe);

            pe.AppendChild(toStore);
        }

        paletteElement.SetAttribute("NoColors", numColors.ToString());

        container.AppendChild(paletteElement);

        XmlElement imageData = toAddTo.CreateElement("ImageData");
        // The bits are locked before the format check, so the early return below must unlock them.
        BitmapData toWrite = toAdd.LockBits(new Rectangle(0, 0, toAdd.Width, toAdd.Height), ImageLockMode.ReadOnly, toAdd.PixelFormat);

        StringBuilder writeTo = new StringBuilder(toAdd.Width * toAdd.Height * 7);

        int prevRepeat = 0;
        IntPtr scan = toWrite.Scan0;

        int sizeOfPixel = getSizePerPixel(toAdd.PixelFormat);

        if (sizeOfPixel == -1)
        {
            toAdd.UnlockBits(toWrite);
            return;
        }

        int rowBytes = toAdd.Width * sizeOfPixel;
        int count = rowBytes * toAdd.Height;

        // Rounded up to whole 3-byte groups; the padding bytes stay zero.
        byte[] pixels = new byte[(count + 2) / 3 * 3];
        // Copying row by row drops the stride padding, so each row takes exactly rowBytes
        // contiguous bytes in the buffer.
        for (int row = 0; row < toAdd.Height; ++row)
            System.Runtime.InteropServices.Marshal.Copy(new IntPtr(scan.ToInt64() + (long)row * toWrite.Stride), pixels, row * rowBytes, rowBytes);

        // -1 can never equal a packed value, which lies in 0..0xFFFFFF, so the first group always
        // starts a new run.
        int previous = -1;

        // When count is not a multiple of 3, the last group includes zero padding; with count 20,
        // the group at index 18 reads bytes 18, 19 and the zero at 20.
        for (int curIndex = 0; curIndex < count; curIndex += 3)
        {
            int thisToOutput = pixels[curIndex] | (pixels[curIndex + 1] << 8) | (pixels[curIndex + 2] << 16);

            if (thisToOutput == previous)
            {
                prevRepeat += 1;
                continue;
            }

            // A run's count is written only once a different value appears, so each code is
            // followed by its final repeat count.
            if (previous != -1)
                writeTo.Append("[" + prevRepeat + "]");

            writeTo.Append(encode(thisToOutput));

            prevRepeat = 1;
            previous = thisToOutput;
        }

        // Closes the last run, which the loop never writes.
        writeTo.Append("[" + prevRepeat + "]");

        XmlText storage = toAddTo.CreateTextNode(writeTo.ToString());
        imageData.AppendChild(storage);

        toAdd.UnlockBits(toWrite);

        container.AppendChild(imageData);
    }
}
