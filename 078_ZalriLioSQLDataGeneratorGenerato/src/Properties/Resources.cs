using System.Drawing;

namespace ZalriLio.SQLDataGenerator.Generators.Properties
{
    /// <summary>
    /// The generators' images. No .resx of theirs is in the tree: each is a blank placeholder of
    /// the size of the control that shows it.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap geometory => new Bitmap(148, 87);
    }
}
