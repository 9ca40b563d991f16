namespace ZalriLio.SQLSourceControl.Resources.CommonUI.ErrorStrings {
    /// <summary>
    ///   A strongly-typed resource class for the add-in's error texts (the resources are in no file: plain
    ///   texts written from the names their callers use).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ErrorStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal ErrorStrings() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ZalriLio.SQLSourceControl.Resources.CommonUI.ErrorStrings.ErrorStrings", typeof(ErrorStrings).Assembly);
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

        internal static string CommitSynchronizationScriptHeader {
            get {
                return ResourceManager.GetString("CommitSynchronizationScriptHeader", resourceCulture);
            }
        }

        internal static string Conflict {
            get {
                return ResourceManager.GetString("Conflict", resourceCulture);
            }
        }

        internal static string ConflictingApplication {
            get {
                return ResourceManager.GetString("ConflictingApplication", resourceCulture);
            }
        }

        internal static string ConflictingApplicationDetails {
            get {
                return ResourceManager.GetString("ConflictingApplicationDetails", resourceCulture);
            }
        }

        internal static string GitNotAvailable {
            get {
                return ResourceManager.GetString("GitNotAvailable", resourceCulture);
            }
        }

        internal static string GitOldVersion {
            get {
                return ResourceManager.GetString("GitOldVersion", resourceCulture);
            }
        }

        internal static string InsufficientTfsPermissions {
            get {
                return ResourceManager.GetString("InsufficientTfsPermissions", resourceCulture);
            }
        }

        internal static string InvalidMigrationStateOnCommit {
            get {
                return ResourceManager.GetString("InvalidMigrationStateOnCommit", resourceCulture);
            }
        }

        internal static string InvalidRepository {
            get {
                return ResourceManager.GetString("InvalidRepository", resourceCulture);
            }
        }

        internal static string InvalidRepositoryPath {
            get {
                return ResourceManager.GetString("InvalidRepositoryPath", resourceCulture);
            }
        }

        internal static string InvalidRepositoryPathType {
            get {
                return ResourceManager.GetString("InvalidRepositoryPathType", resourceCulture);
            }
        }

        internal static string InvalidRepositoryState_DirectoryDoesNotExist {
            get {
                return ResourceManager.GetString("InvalidRepositoryState_DirectoryDoesNotExist", resourceCulture);
            }
        }

        internal static string InvalidRepositoryState_IsConflicted {
            get {
                return ResourceManager.GetString("InvalidRepositoryState_IsConflicted", resourceCulture);
            }
        }

        internal static string InvalidRepositoryState_MergeConflict {
            get {
                return ResourceManager.GetString("InvalidRepositoryState_MergeConflict", resourceCulture);
            }
        }

        internal static string InvalidRepositoryState_NotARepository {
            get {
                return ResourceManager.GetString("InvalidRepositoryState_NotARepository", resourceCulture);
            }
        }

        internal static string InvalidRepositoryState_OperationInProgress {
            get {
                return ResourceManager.GetString("InvalidRepositoryState_OperationInProgress", resourceCulture);
            }
        }

        internal static string InvalidRepositoryState_Unknown {
            get {
                return ResourceManager.GetString("InvalidRepositoryState_Unknown", resourceCulture);
            }
        }

        internal static string InvalidRepositoryState_UnsupportedUrlProtocol {
            get {
                return ResourceManager.GetString("InvalidRepositoryState_UnsupportedUrlProtocol", resourceCulture);
            }
        }

        internal static string InvalidTfsTeamProject {
            get {
                return ResourceManager.GetString("InvalidTfsTeamProject", resourceCulture);
            }
        }

        internal static string ItemLocked {
            get {
                return ResourceManager.GetString("ItemLocked", resourceCulture);
            }
        }

        internal static string OperationCancelled {
            get {
                return ResourceManager.GetString("OperationCancelled", resourceCulture);
            }
        }

        internal static string PathCasingIncorrect {
            get {
                return ResourceManager.GetString("PathCasingIncorrect", resourceCulture);
            }
        }

        internal static string PullError_DefaultMessage {
            get {
                return ResourceManager.GetString("PullError_DefaultMessage", resourceCulture);
            }
        }

        internal static string PullError_NoRemoteRepository {
            get {
                return ResourceManager.GetString("PullError_NoRemoteRepository", resourceCulture);
            }
        }

        internal static string PullError_NoTrackingBranch {
            get {
                return ResourceManager.GetString("PullError_NoTrackingBranch", resourceCulture);
            }
        }

        internal static string PullError_Title {
            get {
                return ResourceManager.GetString("PullError_Title", resourceCulture);
            }
        }

        internal static string RevertSynchronizationScriptFail {
            get {
                return ResourceManager.GetString("RevertSynchronizationScriptFail", resourceCulture);
            }
        }

        internal static string RevertSynchronizationScriptFailureDueToNotNullColumnHeader {
            get {
                return ResourceManager.GetString("RevertSynchronizationScriptFailureDueToNotNullColumnHeader", resourceCulture);
            }
        }

        internal static string RevertSynchronizationScriptHeader {
            get {
                return ResourceManager.GetString("RevertSynchronizationScriptHeader", resourceCulture);
            }
        }

        internal static string SocGenerateDeploymentScript {
            get {
                return ResourceManager.GetString("SocGenerateDeploymentScript", resourceCulture);
            }
        }

        internal static string SqlError10061 {
            get {
                return ResourceManager.GetString("SqlError10061", resourceCulture);
            }
        }

        internal static string SqlError4060 {
            get {
                return ResourceManager.GetString("SqlError4060", resourceCulture);
            }
        }

        internal static string SqlParsingCompleteFail {
            get {
                return ResourceManager.GetString("SqlParsingCompleteFail", resourceCulture);
            }
        }

        internal static string SqlParsingFail {
            get {
                return ResourceManager.GetString("SqlParsingFail", resourceCulture);
            }
        }

        internal static string UpdateSynchronizationScriptFail {
            get {
                return ResourceManager.GetString("UpdateSynchronizationScriptFail", resourceCulture);
            }
        }

        internal static string UpdateSynchronizationScriptFailureDueToNotNullColumnHeader {
            get {
                return ResourceManager.GetString("UpdateSynchronizationScriptFailureDueToNotNullColumnHeader", resourceCulture);
            }
        }

        internal static string UpdateSynchronizationScriptHeader {
            get {
                return ResourceManager.GetString("UpdateSynchronizationScriptHeader", resourceCulture);
            }
        }
    }
}
