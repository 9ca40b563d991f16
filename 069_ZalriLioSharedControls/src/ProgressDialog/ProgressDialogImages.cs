using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace ZalriLio.Shared.Controls.ProgressDialog
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class ProgressDialogImages
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal ProgressDialogImages()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("ZalriLio.Shared.Controls.ProgressDialog.ProgressDialogImages", typeof(ProgressDialogImages).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static Bitmap abort16
        {
            get { return (Bitmap)ResourceManager.GetObject("abort16", resourceCulture); }
        }

        internal static Bitmap abort24
        {
            get { return (Bitmap)ResourceManager.GetObject("abort24", resourceCulture); }
        }

        internal static Bitmap abort32
        {
            get { return (Bitmap)ResourceManager.GetObject("abort32", resourceCulture); }
        }

        internal static Bitmap cancel
        {
            get { return (Bitmap)ResourceManager.GetObject("cancel", resourceCulture); }
        }

        internal static Bitmap dot
        {
            get { return (Bitmap)ResourceManager.GetObject("dot", resourceCulture); }
        }

        internal static Bitmap info_icon
        {
            get { return (Bitmap)ResourceManager.GetObject("info_icon", resourceCulture); }
        }

        internal static Bitmap ok
        {
            get { return (Bitmap)ResourceManager.GetObject("ok", resourceCulture); }
        }

        internal static Bitmap running
        {
            get { return (Bitmap)ResourceManager.GetObject("running", resourceCulture); }
        }
    }
}
