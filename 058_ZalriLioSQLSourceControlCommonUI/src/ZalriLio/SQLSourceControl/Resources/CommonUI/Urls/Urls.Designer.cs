namespace ZalriLio.SQLSourceControl.Resources.CommonUI.Urls {
    /// <summary>
    ///   A strongly-typed resource class for the add-in's help links. The addresses are in no file: each is a blank
    ///   placeholder (an empty string), as missing art is.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Urls {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Urls() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ZalriLio.SQLSourceControl.Resources.CommonUI.Urls.Urls", typeof(Urls).Assembly);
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

        internal static string MigrationsFormatUpgrade {
            get {
                return ResourceManager.GetString("MigrationsFormatUpgrade", resourceCulture);
            }
        }

        internal static string TfsPoliciesHelpUri {
            get {
                return ResourceManager.GetString("TfsPoliciesHelpUri", resourceCulture);
            }
        }
    }
}
