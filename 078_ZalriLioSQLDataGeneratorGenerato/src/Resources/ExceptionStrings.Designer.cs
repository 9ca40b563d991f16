namespace ZalriLio.SQLDataGenerator.Generators.Resources {
    /// <summary>
    ///   A strongly-typed resource class for the generators' argument errors (texts written from
    ///   the names their callers use).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ExceptionStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal ExceptionStrings() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ZalriLio.SQLDataGenerator.Generators.Resources.ExceptionStrings", typeof(ExceptionStrings).Assembly);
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
        
        internal static string BadValue {
            get {
                return ResourceManager.GetString("BadValue", resourceCulture);
            }
        }
        
        internal static string InvalidLength {
            get {
                return ResourceManager.GetString("InvalidLength", resourceCulture);
            }
        }
        
        internal static string InvalidPrecision {
            get {
                return ResourceManager.GetString("InvalidPrecision", resourceCulture);
            }
        }
        
        internal static string MinMustBeLessThanEqualToMax {
            get {
                return ResourceManager.GetString("MinMustBeLessThanEqualToMax", resourceCulture);
            }
        }
        
        internal static string MustBeUnique {
            get {
                return ResourceManager.GetString("MustBeUnique", resourceCulture);
            }
        }
    }
}
