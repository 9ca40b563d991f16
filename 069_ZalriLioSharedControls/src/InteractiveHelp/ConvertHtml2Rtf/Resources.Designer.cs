namespace ZalriLio.Shared.Controls.InteractiveHelp.ConvertHtml2Rtf {
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// The converter's resources: the HTML to RTF stylesheet (Resources.resx) and the image shown
    /// for a missing one, a blank placeholder. Entity and DTD lookups by name find nothing here,
    /// so those fall back to the published locations.
    /// </summary>
    internal class Resources {

        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new ResourceManager("ZalriLio.Shared.Controls.InteractiveHelp.ConvertHtml2Rtf.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string Html2Rtf {
            get { return ResourceManager.GetString("Html2Rtf"); }
        }

        internal static Bitmap document_error {
            get { return new Bitmap(16, 16); }
        }
    }
}
