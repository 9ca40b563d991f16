using System.Drawing;

namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    /// <summary>
    /// GetImage may be called for every completion item that is drawn, so build the image once and
    /// return the same instance after that.
    /// </summary>
    public interface IFormatToIcon
    {
        /// <summary>
        /// Gets the icon image for the candidate. Implementors should cache the image for performance.
        /// </summary>
        /// <returns></returns>
        Image GetImage();
    }
}
