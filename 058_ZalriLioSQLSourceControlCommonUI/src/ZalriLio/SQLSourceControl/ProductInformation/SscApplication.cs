using System.Reflection;

namespace ZalriLio.SQLSourceControl.ProductInformation
{
    /// <summary>
    /// Facts about this add-in, read from its own assembly (as SqlPrompt.Metadata.ProductInfo does).
    /// </summary>
    public static class SscApplication
    {
        public static System.Version ProductVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version; }
        }

        public static string ProductVersionString
        {
            get { return ProductVersion.ToString(); }
        }
    }
}
