namespace ZalriLio.SQLSourceControl.Resources.Engine {
    /// <summary>
    ///   A strongly-typed resource class for the engine's change-type and operation texts (the resources are in no file: plain
    ///   texts written from the names their callers use).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class EngineStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal EngineStrings() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ZalriLio.SQLSourceControl.Resources.Engine.EngineStrings", typeof(EngineStrings).Assembly);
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

        internal static string AddOrLinkDatabaseToSourceControl {
            get {
                return ResourceManager.GetString("AddOrLinkDatabaseToSourceControl", resourceCulture);
            }
        }

        internal static string ChangeTypeCompareConfigEdit {
            get {
                return ResourceManager.GetString("ChangeTypeCompareConfigEdit", resourceCulture);
            }
        }

        internal static string ChangeTypeCompareConfigNew {
            get {
                return ResourceManager.GetString("ChangeTypeCompareConfigNew", resourceCulture);
            }
        }

        internal static string ChangeTypeConflictedKeepMine {
            get {
                return ResourceManager.GetString("ChangeTypeConflictedKeepMine", resourceCulture);
            }
        }

        internal static string ChangeTypeConflictedResolvable {
            get {
                return ResourceManager.GetString("ChangeTypeConflictedResolvable", resourceCulture);
            }
        }

        internal static string ChangeTypeConflictedTakeSourceControl {
            get {
                return ResourceManager.GetString("ChangeTypeConflictedTakeSourceControl", resourceCulture);
            }
        }

        internal static string ChangeTypeDataEdit {
            get {
                return ResourceManager.GetString("ChangeTypeDataEdit", resourceCulture);
            }
        }

        internal static string ChangeTypeDataNew {
            get {
                return ResourceManager.GetString("ChangeTypeDataNew", resourceCulture);
            }
        }

        internal static string ChangeTypeDataRemoval {
            get {
                return ResourceManager.GetString("ChangeTypeDataRemoval", resourceCulture);
            }
        }

        internal static string ChangeTypeDrop {
            get {
                return ResourceManager.GetString("ChangeTypeDrop", resourceCulture);
            }
        }

        internal static string ChangeTypeEdit {
            get {
                return ResourceManager.GetString("ChangeTypeEdit", resourceCulture);
            }
        }

        internal static string ChangeTypeFilteringConfigEdit {
            get {
                return ResourceManager.GetString("ChangeTypeFilteringConfigEdit", resourceCulture);
            }
        }

        internal static string ChangeTypeFilteringConfigNew {
            get {
                return ResourceManager.GetString("ChangeTypeFilteringConfigNew", resourceCulture);
            }
        }

        internal static string ChangeTypeMigrationScriptDelete {
            get {
                return ResourceManager.GetString("ChangeTypeMigrationScriptDelete", resourceCulture);
            }
        }

        internal static string ChangeTypeMigrationScriptEdit {
            get {
                return ResourceManager.GetString("ChangeTypeMigrationScriptEdit", resourceCulture);
            }
        }

        internal static string ChangeTypeMigrationScriptFormatUpgrade {
            get {
                return ResourceManager.GetString("ChangeTypeMigrationScriptFormatUpgrade", resourceCulture);
            }
        }

        internal static string ChangeTypeMigrationScriptNew {
            get {
                return ResourceManager.GetString("ChangeTypeMigrationScriptNew", resourceCulture);
            }
        }

        internal static string ChangeTypeNew {
            get {
                return ResourceManager.GetString("ChangeTypeNew", resourceCulture);
            }
        }

        internal static string ChangeTypePostDeploymentScriptDelete {
            get {
                return ResourceManager.GetString("ChangeTypePostDeploymentScriptDelete", resourceCulture);
            }
        }

        internal static string ChangeTypePostDeploymentScriptEdit {
            get {
                return ResourceManager.GetString("ChangeTypePostDeploymentScriptEdit", resourceCulture);
            }
        }

        internal static string ChangeTypePostDeploymentScriptNew {
            get {
                return ResourceManager.GetString("ChangeTypePostDeploymentScriptNew", resourceCulture);
            }
        }

        internal static string ChangeTypePreDeploymentScriptDelete {
            get {
                return ResourceManager.GetString("ChangeTypePreDeploymentScriptDelete", resourceCulture);
            }
        }

        internal static string ChangeTypePreDeploymentScriptEdit {
            get {
                return ResourceManager.GetString("ChangeTypePreDeploymentScriptEdit", resourceCulture);
            }
        }

        internal static string ChangeTypePreDeploymentScriptNew {
            get {
                return ResourceManager.GetString("ChangeTypePreDeploymentScriptNew", resourceCulture);
            }
        }

        internal static string WaitingForOtherOps {
            get {
                return ResourceManager.GetString("WaitingForOtherOps", resourceCulture);
            }
        }
    }
}
