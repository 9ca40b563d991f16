#pragma warning disable 1591

namespace ZalriLio.SQLPrompt.CommonUI.Resources {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class HtmlResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal HtmlResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZalriLio.SQLPrompt.CommonUI.InteractiveHelp.HtmlResources", typeof(HtmlResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AliasPrefixesToIgnore {
            get {
                return ResourceManager.GetString("AliasPrefixesToIgnore", resourceCulture);
            }
        }
        
        internal static string CamelCaseNavigation {
            get {
                return ResourceManager.GetString("CamelCaseNavigation", resourceCulture);
            }
        }
        
        internal static string ColumnPickerShortcuts {
            get {
                return ResourceManager.GetString("ColumnPickerShortcuts", resourceCulture);
            }
        }
        
        internal static string CustomAliases {
            get {
                return ResourceManager.GetString("CustomAliases", resourceCulture);
            }
        }
        
        internal static string DecryptEncryptedObjects {
            get {
                return ResourceManager.GetString("DecryptEncryptedObjects", resourceCulture);
            }
        }
        
        internal static string DoNotDisplayObjectDefinitionTip {
            get {
                return ResourceManager.GetString("DoNotDisplayObjectDefinitionTip", resourceCulture);
            }
        }
        
        internal static string EnableAliasAssignment {
            get {
                return ResourceManager.GetString("EnableAliasAssignment", resourceCulture);
            }
        }
        
        internal static string EnableLinkedServerSupport {
            get {
                return ResourceManager.GetString("EnableLinkedServerSupport", resourceCulture);
            }
        }
        
        internal static string ExecutionWarnings {
            get {
                return ResourceManager.GetString("ExecutionWarnings", resourceCulture);
            }
        }
        
        internal static string FindInvalidObjects {
            get {
                return ResourceManager.GetString("FindInvalidObjects", resourceCulture);
            }
        }
        
        internal static string InsertFullAlterStatement {
            get {
                return ResourceManager.GetString("InsertFullAlterStatement", resourceCulture);
            }
        }
        
        internal static string LoadSynonymReferencedDatabases {
            get {
                return ResourceManager.GetString("LoadSynonymReferencedDatabases", resourceCulture);
            }
        }
        
        internal static string ReconnectTabs {
            get {
                return ResourceManager.GetString("ReconnectTabs", resourceCulture);
            }
        }
        
        internal static string SnippetPlaceholders {
            get {
                return ResourceManager.GetString("SnippetPlaceholders", resourceCulture);
            }
        }
        
        internal static string SnippetValidCharacters {
            get {
                return ResourceManager.GetString("SnippetValidCharacters", resourceCulture);
            }
        }
        
        internal static string Suggestions {
            get {
                return ResourceManager.GetString("Suggestions", resourceCulture);
            }
        }
        
        internal static string SwapColumnsInJoinClause {
            get {
                return ResourceManager.GetString("SwapColumnsInJoinClause", resourceCulture);
            }
        }
        
        internal static string SwitchToColumnPickerShortcut {
            get {
                return ResourceManager.GetString("SwitchToColumnPickerShortcut", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
