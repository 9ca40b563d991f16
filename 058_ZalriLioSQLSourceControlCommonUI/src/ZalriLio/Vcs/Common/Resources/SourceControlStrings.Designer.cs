namespace ZalriLio.Vcs.Common.Resources {
    /// <summary>
    ///   A strongly-typed resource class for the version-control texts (the resources are in no file: plain texts
    ///   written from the names their callers use).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class SourceControlStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal SourceControlStrings() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ZalriLio.Vcs.Common.Resources.SourceControlStrings", typeof(SourceControlStrings).Assembly);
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

        internal static string AddDatabaseToSourceControlLogMessage {
            get {
                return ResourceManager.GetString("AddDatabaseToSourceControlLogMessage", resourceCulture);
            }
        }

        internal static string CopyFromFolder {
            get {
                return ResourceManager.GetString("CopyFromFolder", resourceCulture);
            }
        }

        internal static string Rename {
            get {
                return ResourceManager.GetString("Rename", resourceCulture);
            }
        }

        internal static string TfsCheckinPolicyFailure {
            get {
                return ResourceManager.GetString("TfsCheckinPolicyFailure", resourceCulture);
            }
        }

        internal static string TfsPolicesLinkBroken {
            get {
                return ResourceManager.GetString("TfsPolicesLinkBroken", resourceCulture);
            }
        }

        internal static string TfsPolicesSupportLink {
            get {
                return ResourceManager.GetString("TfsPolicesSupportLink", resourceCulture);
            }
        }

        internal static string TfsPolicesSupportText {
            get {
                return ResourceManager.GetString("TfsPolicesSupportText", resourceCulture);
            }
        }
    }
}
