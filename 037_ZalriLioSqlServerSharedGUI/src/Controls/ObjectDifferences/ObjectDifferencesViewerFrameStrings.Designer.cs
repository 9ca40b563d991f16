namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ObjectDifferencesViewerFrameStrings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal ObjectDifferencesViewerFrameStrings()
        {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.ObjectDifferencesViewerFrameStr" +
                            "ings", typeof(ObjectDifferencesViewerFrameStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string Tooltip_DockButton
        {
            get
            {
                return ResourceManager.GetString("Tooltip_DockButton", resourceCulture);
            }
        }

        internal static string Tooltip_DockLow
        {
            get
            {
                return ResourceManager.GetString("Tooltip_DockLow", resourceCulture);
            }
        }

        internal static string Tooltip_DockMedium
        {
            get
            {
                return ResourceManager.GetString("Tooltip_DockMedium", resourceCulture);
            }
        }

        internal static string Tooltip_DockTop
        {
            get
            {
                return ResourceManager.GetString("Tooltip_DockTop", resourceCulture);
            }
        }

        internal static string Tooltip_NextDifference
        {
            get
            {
                return ResourceManager.GetString("Tooltip_NextDifference", resourceCulture);
            }
        }

        internal static string Tooltip_PrevDifference
        {
            get
            {
                return ResourceManager.GetString("Tooltip_PrevDifference", resourceCulture);
            }
        }
    }
}
