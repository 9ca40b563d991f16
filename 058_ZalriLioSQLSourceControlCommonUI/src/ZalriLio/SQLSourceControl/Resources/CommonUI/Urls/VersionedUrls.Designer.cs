namespace ZalriLio.SQLSourceControl.Resources.CommonUI.Urls {
    /// <summary>
    ///   A strongly-typed resource class for the add-in's links that carry its version. The addresses are in no file: each is a blank
    ///   placeholder (an empty string), as missing art is.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class VersionedUrls {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal VersionedUrls() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ZalriLio.SQLSourceControl.Resources.CommonUI.Urls.VersionedUrls", typeof(VersionedUrls).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string ChangesMightCauseDataLossPage {
            get {
                return ResourceManager.GetString("ChangesMightCauseDataLossPage", resourceCulture);
            }
        }

        internal static string PurchasePage {
            get {
                return ResourceManager.GetString("PurchasePage", resourceCulture);
            }
        }

        internal static string ProductInfoPage {
            get {
                return ResourceManager.GetString("ProductInfoPage", resourceCulture);
            }
        }

        internal static string SupportForum {
            get {
                return ResourceManager.GetString("SupportForum", resourceCulture);
            }
        }

        internal static string ZalrilioHub {
            get {
                return ResourceManager.GetString("ZalrilioHub", resourceCulture);
            }
        }
    }
}
