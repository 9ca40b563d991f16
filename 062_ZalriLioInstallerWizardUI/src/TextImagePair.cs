using System.Drawing;

namespace ZalriLio.InstallerWizard.UI
{
    /// <summary>
    /// The value of a TextImageCell: an image (may be null) shown before a text.
    /// </summary>
    public class TextImagePair
    {
        public TextImagePair(Image image, string text)
        {
            Image = image;
            Text = text;
        }

        public Image Image { get; }

        public string Text { get; }
    }
}
