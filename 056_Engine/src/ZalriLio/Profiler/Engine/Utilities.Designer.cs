namespace ZalriLio.Profiler.Engine {
    /// <summary>
    /// The resources of Utilities.resx (the report stylesheet XmlReport writes beside its
    /// reports), looked up by XmlReport through a ResourceManager over this class.
    /// </summary>
    public sealed partial class Utilities {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ZalriLio.Profiler.Engine.Utilities", typeof(Utilities).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>The XSL stylesheet that shows an XML report as an HTML table.</summary>
        internal static string XSLReport {
            get { return ResourceManager.GetString("XSLReport"); }
        }
    }
}
