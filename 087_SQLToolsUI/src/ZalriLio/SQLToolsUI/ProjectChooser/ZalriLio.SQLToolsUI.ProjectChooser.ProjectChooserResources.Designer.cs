namespace ZalriLio.SQLToolsUI.ProjectChooser {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ProjectChooserResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ProjectChooserResources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZalriLio.SQLToolsUI.ProjectChooser.ProjectChooserResources", typeof(ProjectChooserResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Gets the culture used for all resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static void SetCulture(global::System.Globalization.CultureInfo value) {
            resourceCulture = value;
        }
        
        internal static string BROWSEFOLDER_TOOLTIP {
            get {
                return ResourceManager.GetString("BROWSEFOLDER_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string GetCloseButtonText() {
            return ResourceManager.GetString("CLOSE_BUTTONTEXT", resourceCulture);
        }
        
        internal static string GetCloseButtonTooltip() {
            return ResourceManager.GetString("CLOSEBUTTON_TOOLTIP", resourceCulture);
        }
        
        internal static string GetCompareButtonTooltip() {
            return ResourceManager.GetString("COMPAREBUTTON_TOOLTIP", resourceCulture);
        }
        
        internal static string GetCompareNowButtonText() {
            return ResourceManager.GetString("COMPARENOW_BUTTONTEXT", resourceCulture);
        }
        
        internal static string GetCompareNowMenuItemText() {
            return ResourceManager.GetString("COMPARENOW_MENUITEMTEXT", resourceCulture);
        }
        
        internal static string GetCreateCloneMenuItemText() {
            return ResourceManager.GetString("CREATECLONE_MENUITEMTEXT", resourceCulture);
        }
        
        internal static string GetDataSource1ColumnCaption() {
            return ResourceManager.GetString("DATASOURCE1_COLUMNCAPTION", resourceCulture);
        }
        
        internal static string GetDataSource2ColumnCaption() {
            return ResourceManager.GetString("DATASOURCE2_COLUMNCAPTION", resourceCulture);
        }
        
        internal static string GetDateModifiedColumnCaption() {
            return ResourceManager.GetString("DATEMODIFIED_COLUMNCAPTION", resourceCulture);
        }
        
        internal static string GetDeployNowButtonText() {
            return ResourceManager.GetString("DEPLOYNOW_BUTTONTEXT", resourceCulture);
        }
        
        internal static string GetDeployNowMenuItemText() {
            return ResourceManager.GetString("DEPLOYNOW_MENUITEMTEXT", resourceCulture);
        }
        
        internal static string GetEditButtonText() {
            return ResourceManager.GetString("EDIT_BUTTONTEXT", resourceCulture);
        }
        
        internal static string GetEditMenuItemText() {
            return ResourceManager.GetString("EDIT_MENUITEMTEXT", resourceCulture);
        }
        
        internal static string GetEditButtonTooltip() {
            return ResourceManager.GetString("EDITBUTTON_TOOLTIP", resourceCulture);
        }
        
        internal static string GetFileNameColumnCaption() {
            return ResourceManager.GetString("FILENAME_COLUMNCAPTION", resourceCulture);
        }
        
        internal static string GetFilterLabelText() {
            return ResourceManager.GetString("FILTER_LABELTEXT", resourceCulture);
        }
        
        internal static string GetFindTextBoxTooltip() {
            return ResourceManager.GetString("FINDTEXTBOX_TOOLTIP", resourceCulture);
        }
        
        internal static string GetLaunchPartnerProgram() {
            return ResourceManager.GetString("LAUNCHPARTNERPROGRAM", resourceCulture);
        }
        
        internal static string GetLocateOnDiskMenuItemText() {
            return ResourceManager.GetString("LOCATEONDISK_MENUITEMTEXT", resourceCulture);
        }
        
        internal static string GetLookInLabelText() {
            return ResourceManager.GetString("LOOKIN_LABELTEXT", resourceCulture);
        }
        
        internal static string GetNewButtonText() {
            return ResourceManager.GetString("NEW_BUTTONTEXT", resourceCulture);
        }
        
        internal static string GetNewButtonTooltip() {
            return ResourceManager.GetString("NEWBUTTON_TOOLTIP", resourceCulture);
        }
        
        internal static string GetProjectChooserFormTitle() {
            return ResourceManager.GetString("PROJECTCHOOSERFORM_TITLE", resourceCulture);
        }
        
        internal static string GetShowOnStartupCheckBoxText() {
            return ResourceManager.GetString("SHOWONSTARTUP_CHECKBOXTEXT", resourceCulture);
        }
    }
}
