namespace ZalriLio.SQLSourceControl.Resources.CommonUI.RGEUI {
    /// <summary>
    ///   A strongly-typed resource class for the repository-export texts (the resources are in no file: plain
    ///   texts written from the names their callers use).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class RGEUIStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal RGEUIStrings() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ZalriLio.SQLSourceControl.Resources.CommonUI.RGEUI.RGEUIStrings", typeof(RGEUIStrings).Assembly);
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

        internal static string ExportAborted {
            get {
                return ResourceManager.GetString("ExportAborted", resourceCulture);
            }
        }

        internal static string ExportCancelled {
            get {
                return ResourceManager.GetString("ExportCancelled", resourceCulture);
            }
        }

        internal static string ExportCancelling {
            get {
                return ResourceManager.GetString("ExportCancelling", resourceCulture);
            }
        }

        internal static string ExportErrorLog {
            get {
                return ResourceManager.GetString("ExportErrorLog", resourceCulture);
            }
        }

        internal static string ExportRunning {
            get {
                return ResourceManager.GetString("ExportRunning", resourceCulture);
            }
        }

        internal static string ExportSuccess {
            get {
                return ResourceManager.GetString("ExportSuccess", resourceCulture);
            }
        }

        internal static string ExportingRepositoryOperationName {
            get {
                return ResourceManager.GetString("ExportingRepositoryOperationName", resourceCulture);
            }
        }
    }
}
