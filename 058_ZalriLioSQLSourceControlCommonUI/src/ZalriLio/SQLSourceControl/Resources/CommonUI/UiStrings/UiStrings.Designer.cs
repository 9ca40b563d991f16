namespace ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings {
    /// <summary>
    ///   A strongly-typed resource class for the add-in's window, menu and progress texts (the resources are in no file: plain
    ///   texts written from the names their callers use).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class UiStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal UiStrings() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings.UiStrings", typeof(UiStrings).Assembly);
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

        internal static string AddOrLinkDatabaseToSourceControlAddButtonText {
            get {
                return ResourceManager.GetString("AddOrLinkDatabaseToSourceControlAddButtonText", resourceCulture);
            }
        }

        internal static string AddOrLinkDatabaseToSourceControlCancelButtonText {
            get {
                return ResourceManager.GetString("AddOrLinkDatabaseToSourceControlCancelButtonText", resourceCulture);
            }
        }

        internal static string AddOrLinkDatabaseToSourceControlCaption {
            get {
                return ResourceManager.GetString("AddOrLinkDatabaseToSourceControlCaption", resourceCulture);
            }
        }

        internal static string AddOrLinkDatabaseToSourceControlProgressAborted {
            get {
                return ResourceManager.GetString("AddOrLinkDatabaseToSourceControlProgressAborted", resourceCulture);
            }
        }

        internal static string AddOrLinkDatabaseToSourceControlProgressCancelled {
            get {
                return ResourceManager.GetString("AddOrLinkDatabaseToSourceControlProgressCancelled", resourceCulture);
            }
        }

        internal static string AddOrLinkDatabaseToSourceControlProgressCancelling {
            get {
                return ResourceManager.GetString("AddOrLinkDatabaseToSourceControlProgressCancelling", resourceCulture);
            }
        }

        internal static string AddOrLinkDatabaseToSourceControlProgressRunning {
            get {
                return ResourceManager.GetString("AddOrLinkDatabaseToSourceControlProgressRunning", resourceCulture);
            }
        }

        internal static string AddOrLinkDatabaseToSourceControlProgressSuccess {
            get {
                return ResourceManager.GetString("AddOrLinkDatabaseToSourceControlProgressSuccess", resourceCulture);
            }
        }

        internal static string CheckInBoundDatabaseProgressAborted {
            get {
                return ResourceManager.GetString("CheckInBoundDatabaseProgressAborted", resourceCulture);
            }
        }

        internal static string CheckInBoundDatabaseProgressRunning {
            get {
                return ResourceManager.GetString("CheckInBoundDatabaseProgressRunning", resourceCulture);
            }
        }

        internal static string CheckInBoundDatabaseProgressSuccess {
            get {
                return ResourceManager.GetString("CheckInBoundDatabaseProgressSuccess", resourceCulture);
            }
        }

        internal static string CloseCommitProgressTabAutomatically {
            get {
                return ResourceManager.GetString("CloseCommitProgressTabAutomatically", resourceCulture);
            }
        }

        internal static string CommandLineHookCompileError {
            get {
                return ResourceManager.GetString("CommandLineHookCompileError", resourceCulture);
            }
        }

        internal static string CommandLineHookCompileErrorTitle {
            get {
                return ResourceManager.GetString("CommandLineHookCompileErrorTitle", resourceCulture);
            }
        }

        internal static string CommitNotification_ChangesMadeBySomeoneElse {
            get {
                return ResourceManager.GetString("CommitNotification_ChangesMadeBySomeoneElse", resourceCulture);
            }
        }

        internal static string CommitNotification_DataLossWarning {
            get {
                return ResourceManager.GetString("CommitNotification_DataLossWarning", resourceCulture);
            }
        }

        internal static string CommitNotification_MigrationScriptFormatUpgradeText {
            get {
                return ResourceManager.GetString("CommitNotification_MigrationScriptFormatUpgradeText", resourceCulture);
            }
        }

        internal static string CommitNotification_UnpushedCommits_Many {
            get {
                return ResourceManager.GetString("CommitNotification_UnpushedCommits_Many", resourceCulture);
            }
        }

        internal static string CommitNotification_UnpushedCommits_Multiple {
            get {
                return ResourceManager.GetString("CommitNotification_UnpushedCommits_Multiple", resourceCulture);
            }
        }

        internal static string CommitNotification_UnpushedCommits_Single {
            get {
                return ResourceManager.GetString("CommitNotification_UnpushedCommits_Single", resourceCulture);
            }
        }

        internal static string Commit_WatermarkText_TFS {
            get {
                return ResourceManager.GetString("Commit_WatermarkText_TFS", resourceCulture);
            }
        }

        internal static string CompareUpgradeNeeded {
            get {
                return ResourceManager.GetString("CompareUpgradeNeeded", resourceCulture);
            }
        }

        internal static string ConfigureDataFormTitle {
            get {
                return ResourceManager.GetString("ConfigureDataFormTitle", resourceCulture);
            }
        }

        internal static string ConfigureDataGridControlNoTables {
            get {
                return ResourceManager.GetString("ConfigureDataGridControlNoTables", resourceCulture);
            }
        }

        internal static string ConfigureDataGridControlNoValue {
            get {
                return ResourceManager.GetString("ConfigureDataGridControlNoValue", resourceCulture);
            }
        }

        internal static string ConfigureDataGridHeaderKey {
            get {
                return ResourceManager.GetString("ConfigureDataGridHeaderKey", resourceCulture);
            }
        }

        internal static string ConfigureDataGridHeaderSchema {
            get {
                return ResourceManager.GetString("ConfigureDataGridHeaderSchema", resourceCulture);
            }
        }

        internal static string ConfigureDataGridHeaderTable {
            get {
                return ResourceManager.GetString("ConfigureDataGridHeaderTable", resourceCulture);
            }
        }

        internal static string ConfigureFilterTabControlTitle {
            get {
                return ResourceManager.GetString("ConfigureFilterTabControlTitle", resourceCulture);
            }
        }

        internal static string ConflictDecisionHeadingText {
            get {
                return ResourceManager.GetString("ConflictDecisionHeadingText", resourceCulture);
            }
        }

        internal static string ConflictDecisionKeepMineRadio {
            get {
                return ResourceManager.GetString("ConflictDecisionKeepMineRadio", resourceCulture);
            }
        }

        internal static string ConflictDecisionMergeRadio {
            get {
                return ResourceManager.GetString("ConflictDecisionMergeRadio", resourceCulture);
            }
        }

        internal static string ConflictDecisionMultipleKeepMineRadio {
            get {
                return ResourceManager.GetString("ConflictDecisionMultipleKeepMineRadio", resourceCulture);
            }
        }

        internal static string ConflictDecisionMultipleTakeSourceControlRadio {
            get {
                return ResourceManager.GetString("ConflictDecisionMultipleTakeSourceControlRadio", resourceCulture);
            }
        }

        internal static string ConflictDecisionTakeSourceControlRadio {
            get {
                return ResourceManager.GetString("ConflictDecisionTakeSourceControlRadio", resourceCulture);
            }
        }

        internal static string CreateNewFolderOnLinkDefaultComment {
            get {
                return ResourceManager.GetString("CreateNewFolderOnLinkDefaultComment", resourceCulture);
            }
        }

        internal static string CreateNewFolderOnLinkMessage {
            get {
                return ResourceManager.GetString("CreateNewFolderOnLinkMessage", resourceCulture);
            }
        }

        internal static string CreateSourceControlFolderProgressAborted {
            get {
                return ResourceManager.GetString("CreateSourceControlFolderProgressAborted", resourceCulture);
            }
        }

        internal static string CreateSourceControlFolderProgressCancelled {
            get {
                return ResourceManager.GetString("CreateSourceControlFolderProgressCancelled", resourceCulture);
            }
        }

        internal static string CreateSourceControlFolderProgressCancelling {
            get {
                return ResourceManager.GetString("CreateSourceControlFolderProgressCancelling", resourceCulture);
            }
        }

        internal static string CreateSourceControlFolderProgressRunning {
            get {
                return ResourceManager.GetString("CreateSourceControlFolderProgressRunning", resourceCulture);
            }
        }

        internal static string CreateSourceControlFolderProgressSuccess {
            get {
                return ResourceManager.GetString("CreateSourceControlFolderProgressSuccess", resourceCulture);
            }
        }

        internal static string CurrentBranchTooltip {
            get {
                return ResourceManager.GetString("CurrentBranchTooltip", resourceCulture);
            }
        }

        internal static string DalbeBexWarningsAcceptButtonText {
            get {
                return ResourceManager.GetString("DalbeBexWarningsAcceptButtonText", resourceCulture);
            }
        }

        internal static string DalbeBexWarningsCancelButtonText {
            get {
                return ResourceManager.GetString("DalbeBexWarningsCancelButtonText", resourceCulture);
            }
        }

        internal static string DalbeBexWarningsCaption {
            get {
                return ResourceManager.GetString("DalbeBexWarningsCaption", resourceCulture);
            }
        }

        internal static string DalbeBexWarningsCopyWarningsButtonText {
            get {
                return ResourceManager.GetString("DalbeBexWarningsCopyWarningsButtonText", resourceCulture);
            }
        }

        internal static string DalbeBexWarningsWarningsDescriptionText {
            get {
                return ResourceManager.GetString("DalbeBexWarningsWarningsDescriptionText", resourceCulture);
            }
        }

        internal static string DataSuffix {
            get {
                return ResourceManager.GetString("DataSuffix", resourceCulture);
            }
        }

        internal static string DatabaseToSourceControlForCompareFormErrorTitle {
            get {
                return ResourceManager.GetString("DatabaseToSourceControlForCompareFormErrorTitle", resourceCulture);
            }
        }

        internal static string DatabaseToSourceControlForCompareFormNoZalriLioSscMessage {
            get {
                return ResourceManager.GetString("DatabaseToSourceControlForCompareFormNoZalriLioSscMessage", resourceCulture);
            }
        }

        internal static string DatabaseToSourceControlHeaderLabelText {
            get {
                return ResourceManager.GetString("DatabaseToSourceControlHeaderLabelText", resourceCulture);
            }
        }

        internal static string DatabaseToSourceControlSubversionLabelText {
            get {
                return ResourceManager.GetString("DatabaseToSourceControlSubversionLabelText", resourceCulture);
            }
        }

        internal static string DatabaseToSourceControlTryOutLabelText {
            get {
                return ResourceManager.GetString("DatabaseToSourceControlTryOutLabelText", resourceCulture);
            }
        }

        internal static string DatabaseToSourceControlWorkingFolderLabelText {
            get {
                return ResourceManager.GetString("DatabaseToSourceControlWorkingFolderLabelText", resourceCulture);
            }
        }

        internal static string DefaultTraceNotSupportedWarningText {
            get {
                return ResourceManager.GetString("DefaultTraceNotSupportedWarningText", resourceCulture);
            }
        }

        internal static string DefaultTracePermissionsWarningText {
            get {
                return ResourceManager.GetString("DefaultTracePermissionsWarningText", resourceCulture);
            }
        }

        internal static string DefaultTraceSwitchedOffWarningText {
            get {
                return ResourceManager.GetString("DefaultTraceSwitchedOffWarningText", resourceCulture);
            }
        }

        internal static string DeleteMigrationScriptConfirmation {
            get {
                return ResourceManager.GetString("DeleteMigrationScriptConfirmation", resourceCulture);
            }
        }

        internal static string DeleteMigrationScriptConfirmationTitle {
            get {
                return ResourceManager.GetString("DeleteMigrationScriptConfirmationTitle", resourceCulture);
            }
        }

        internal static string DeleteMigrationScriptNo {
            get {
                return ResourceManager.GetString("DeleteMigrationScriptNo", resourceCulture);
            }
        }

        internal static string DeleteMigrationScriptYes {
            get {
                return ResourceManager.GetString("DeleteMigrationScriptYes", resourceCulture);
            }
        }

        internal static string DependantsColumnHeader {
            get {
                return ResourceManager.GetString("DependantsColumnHeader", resourceCulture);
            }
        }

        internal static string DependenciesFailure {
            get {
                return ResourceManager.GetString("DependenciesFailure", resourceCulture);
            }
        }

        internal static string DependenciesFailureTitle {
            get {
                return ResourceManager.GetString("DependenciesFailureTitle", resourceCulture);
            }
        }

        internal static string DevelopmentModelSelectionControlDedicated {
            get {
                return ResourceManager.GetString("DevelopmentModelSelectionControlDedicated", resourceCulture);
            }
        }

        internal static string DevelopmentModelSelectionControlDedicatedExplanation {
            get {
                return ResourceManager.GetString("DevelopmentModelSelectionControlDedicatedExplanation", resourceCulture);
            }
        }

        internal static string DevelopmentModelSelectionControlHeader {
            get {
                return ResourceManager.GetString("DevelopmentModelSelectionControlHeader", resourceCulture);
            }
        }

        internal static string DevelopmentModelSelectionControlShared {
            get {
                return ResourceManager.GetString("DevelopmentModelSelectionControlShared", resourceCulture);
            }
        }

        internal static string DevelopmentModelSelectionControlSharedExplanation {
            get {
                return ResourceManager.GetString("DevelopmentModelSelectionControlSharedExplanation", resourceCulture);
            }
        }

        internal static string DontCommitConflictedDependenciesConfirmation {
            get {
                return ResourceManager.GetString("DontCommitConflictedDependenciesConfirmation", resourceCulture);
            }
        }

        internal static string DontCommitConflictedDependenciesConfirmationTitle {
            get {
                return ResourceManager.GetString("DontCommitConflictedDependenciesConfirmationTitle", resourceCulture);
            }
        }

        internal static string GenericLocationWorkingFolderNotFoundText {
            get {
                return ResourceManager.GetString("GenericLocationWorkingFolderNotFoundText", resourceCulture);
            }
        }

        internal static string GenericLocationWorkingFolderNotFoundTitle {
            get {
                return ResourceManager.GetString("GenericLocationWorkingFolderNotFoundTitle", resourceCulture);
            }
        }

        internal static string HistoryGrid_ActionHeader {
            get {
                return ResourceManager.GetString("HistoryGrid_ActionHeader", resourceCulture);
            }
        }

        internal static string HistoryGrid_BranchMessage {
            get {
                return ResourceManager.GetString("HistoryGrid_BranchMessage", resourceCulture);
            }
        }

        internal static string HistoryGrid_CompareRevisions {
            get {
                return ResourceManager.GetString("HistoryGrid_CompareRevisions", resourceCulture);
            }
        }

        internal static string HistoryGrid_DataCompareRevisions {
            get {
                return ResourceManager.GetString("HistoryGrid_DataCompareRevisions", resourceCulture);
            }
        }

        internal static string HistoryGrid_DateHeader {
            get {
                return ResourceManager.GetString("HistoryGrid_DateHeader", resourceCulture);
            }
        }

        internal static string HistoryGrid_MessageHeader {
            get {
                return ResourceManager.GetString("HistoryGrid_MessageHeader", resourceCulture);
            }
        }

        internal static string HistoryGrid_PathHeader {
            get {
                return ResourceManager.GetString("HistoryGrid_PathHeader", resourceCulture);
            }
        }

        internal static string HistoryGrid_RevertDataMenuItem {
            get {
                return ResourceManager.GetString("HistoryGrid_RevertDataMenuItem", resourceCulture);
            }
        }

        internal static string HistoryGrid_RevertMenuItem {
            get {
                return ResourceManager.GetString("HistoryGrid_RevertMenuItem", resourceCulture);
            }
        }

        internal static string HistoryGrid_RevisionHeader {
            get {
                return ResourceManager.GetString("HistoryGrid_RevisionHeader", resourceCulture);
            }
        }

        internal static string HistoryGrid_UserHeader {
            get {
                return ResourceManager.GetString("HistoryGrid_UserHeader", resourceCulture);
            }
        }

        internal static string LocationControlBrowse {
            get {
                return ResourceManager.GetString("LocationControlBrowse", resourceCulture);
            }
        }

        internal static string LocationControlDatabaseUrl {
            get {
                return ResourceManager.GetString("LocationControlDatabaseUrl", resourceCulture);
            }
        }

        internal static string LocationControlHelpText {
            get {
                return ResourceManager.GetString("LocationControlHelpText", resourceCulture);
            }
        }

        internal static string LockingTabName {
            get {
                return ResourceManager.GetString("LockingTabName", resourceCulture);
            }
        }

        internal static string MigrationConfirmSaveEmpty {
            get {
                return ResourceManager.GetString("MigrationConfirmSaveEmpty", resourceCulture);
            }
        }

        internal static string MigrationConfirmSaveGenerated {
            get {
                return ResourceManager.GetString("MigrationConfirmSaveGenerated", resourceCulture);
            }
        }

        internal static string MigrationsQueryEditorTabAdvice_Edit {
            get {
                return ResourceManager.GetString("MigrationsQueryEditorTabAdvice_Edit", resourceCulture);
            }
        }

        internal static string MigrationsQueryEditorTabTitle_Edit {
            get {
                return ResourceManager.GetString("MigrationsQueryEditorTabTitle_Edit", resourceCulture);
            }
        }

        internal static string MigrationsQueryEditorTabTitle_NewFile {
            get {
                return ResourceManager.GetString("MigrationsQueryEditorTabTitle_NewFile", resourceCulture);
            }
        }

        internal static string MigrationsTabName {
            get {
                return ResourceManager.GetString("MigrationsTabName", resourceCulture);
            }
        }

        internal static string MultipleSsmsExplanation {
            get {
                return ResourceManager.GetString("MultipleSsmsExplanation", resourceCulture);
            }
        }

        internal static string SOC_IH_AfterAddBubble {
            get {
                return ResourceManager.GetString("SOC_IH_AfterAddBubble", resourceCulture);
            }
        }

        internal static string SOC_IH_AfterLinkBubble {
            get {
                return ResourceManager.GetString("SOC_IH_AfterLinkBubble", resourceCulture);
            }
        }

        internal static string MultipleSsmsSameDatabase {
            get {
                return ResourceManager.GetString("MultipleSsmsSameDatabase", resourceCulture);
            }
        }

        internal static string NoDatabaseSelectedMessage {
            get {
                return ResourceManager.GetString("NoDatabaseSelectedMessage", resourceCulture);
            }
        }

        internal static string ObjectDifferencePaneLeftHeader {
            get {
                return ResourceManager.GetString("ObjectDifferencePaneLeftHeader", resourceCulture);
            }
        }

        internal static string ObjectDifferencePaneRightHeader {
            get {
                return ResourceManager.GetString("ObjectDifferencePaneRightHeader", resourceCulture);
            }
        }

        internal static string ObjectExplorerFolderBlueBlobToolTip {
            get {
                return ResourceManager.GetString("ObjectExplorerFolderBlueBlobToolTip", resourceCulture);
            }
        }

        internal static string ObjectExplorerFolderLoadingToolTip {
            get {
                return ResourceManager.GetString("ObjectExplorerFolderLoadingToolTip", resourceCulture);
            }
        }

        internal static string ObjectExplorerLinkedDatabaseBlueBlobToolTip {
            get {
                return ResourceManager.GetString("ObjectExplorerLinkedDatabaseBlueBlobToolTip", resourceCulture);
            }
        }

        internal static string ObjectExplorerLinkedDatabaseLoadingToolTip {
            get {
                return ResourceManager.GetString("ObjectExplorerLinkedDatabaseLoadingToolTip", resourceCulture);
            }
        }

        internal static string ObjectExplorerLinkedDatabaseNonNormalStateToolTip {
            get {
                return ResourceManager.GetString("ObjectExplorerLinkedDatabaseNonNormalStateToolTip", resourceCulture);
            }
        }

        internal static string ObjectExplorerLinkedDatabaseToolTip {
            get {
                return ResourceManager.GetString("ObjectExplorerLinkedDatabaseToolTip", resourceCulture);
            }
        }

        internal static string ObjectExplorerLinkedDatabaseUnknownToolTip {
            get {
                return ResourceManager.GetString("ObjectExplorerLinkedDatabaseUnknownToolTip", resourceCulture);
            }
        }

        internal static string ObjectExplorerObjectBlueBlobToolTip {
            get {
                return ResourceManager.GetString("ObjectExplorerObjectBlueBlobToolTip", resourceCulture);
            }
        }

        internal static string ObjectExplorerObjectLoadingToolTip {
            get {
                return ResourceManager.GetString("ObjectExplorerObjectLoadingToolTip", resourceCulture);
            }
        }

        internal static string ObjectExplorerObjectProbablyDropToolTip {
            get {
                return ResourceManager.GetString("ObjectExplorerObjectProbablyDropToolTip", resourceCulture);
            }
        }

        internal static string OpenExplorerProgressAborted {
            get {
                return ResourceManager.GetString("OpenExplorerProgressAborted", resourceCulture);
            }
        }

        internal static string OpenExplorerProgressCancelled {
            get {
                return ResourceManager.GetString("OpenExplorerProgressCancelled", resourceCulture);
            }
        }

        internal static string OpenExplorerProgressCancelling {
            get {
                return ResourceManager.GetString("OpenExplorerProgressCancelling", resourceCulture);
            }
        }

        internal static string OpenExplorerProgressRunning {
            get {
                return ResourceManager.GetString("OpenExplorerProgressRunning", resourceCulture);
            }
        }

        internal static string OpenExplorerProgressSuccess {
            get {
                return ResourceManager.GetString("OpenExplorerProgressSuccess", resourceCulture);
            }
        }

        internal static string OpenExplorerTaskOpenWindow {
            get {
                return ResourceManager.GetString("OpenExplorerTaskOpenWindow", resourceCulture);
            }
        }

        internal static string OpenExplorerTaskResolveMapping {
            get {
                return ResourceManager.GetString("OpenExplorerTaskResolveMapping", resourceCulture);
            }
        }

        internal static string PollingQueryPermissionsWarningText {
            get {
                return ResourceManager.GetString("PollingQueryPermissionsWarningText", resourceCulture);
            }
        }

        internal static string PollingQueryTimeoutWarningText {
            get {
                return ResourceManager.GetString("PollingQueryTimeoutWarningText", resourceCulture);
            }
        }

        internal static string PostCommitErrorOccurredText {
            get {
                return ResourceManager.GetString("PostCommitErrorOccurredText", resourceCulture);
            }
        }

        internal static string PostCommitErrorOccurredTitle {
            get {
                return ResourceManager.GetString("PostCommitErrorOccurredTitle", resourceCulture);
            }
        }

        internal static string PrePostScriptsTabName {
            get {
                return ResourceManager.GetString("PrePostScriptsTabName", resourceCulture);
            }
        }

        internal static string ProductInfoArea_AboutMenuItem {
            get {
                return ResourceManager.GetString("ProductInfoArea_AboutMenuItem", resourceCulture);
            }
        }

        internal static string ProductInfoArea_CheckForUpdatesMenuItem {
            get {
                return ResourceManager.GetString("ProductInfoArea_CheckForUpdatesMenuItem", resourceCulture);
            }
        }

        internal static string ProductInfoArea_ConfigureFrequentUpdatesMenuItem {
            get {
                return ResourceManager.GetString("ProductInfoArea_ConfigureFrequentUpdatesMenuItem", resourceCulture);
            }
        }

        internal static string ProductInfoArea_DocumentationMenuItem {
            get {
                return ResourceManager.GetString("ProductInfoArea_DocumentationMenuItem", resourceCulture);
            }
        }

        internal static string ProductInfoArea_GlobalOptions {
            get {
                return ResourceManager.GetString("ProductInfoArea_GlobalOptions", resourceCulture);
            }
        }

        internal static string ProductInfoArea_HelpMenu {
            get {
                return ResourceManager.GetString("ProductInfoArea_HelpMenu", resourceCulture);
            }
        }

        internal static string ProductInfoArea_ManageLicenseMenuItem {
            get {
                return ResourceManager.GetString("ProductInfoArea_ManageLicenseMenuItem", resourceCulture);
            }
        }

        internal static string ProductInfoArea_SupportForumMenuItem {
            get {
                return ResourceManager.GetString("ProductInfoArea_SupportForumMenuItem", resourceCulture);
            }
        }

        internal static string ProgressAsyncCommitDescription {
            get {
                return ResourceManager.GetString("ProgressAsyncCommitDescription", resourceCulture);
            }
        }

        internal static string ProgressTaskComplete {
            get {
                return ResourceManager.GetString("ProgressTaskComplete", resourceCulture);
            }
        }

        internal static string PullConfirmation_AcceptButton {
            get {
                return ResourceManager.GetString("PullConfirmation_AcceptButton", resourceCulture);
            }
        }

        internal static string PullConfirmation_CancelButton {
            get {
                return ResourceManager.GetString("PullConfirmation_CancelButton", resourceCulture);
            }
        }

        internal static string PullConfirmation_Message {
            get {
                return ResourceManager.GetString("PullConfirmation_Message", resourceCulture);
            }
        }

        internal static string PullConfirmation_Title {
            get {
                return ResourceManager.GetString("PullConfirmation_Title", resourceCulture);
            }
        }

        internal static string PushConfirmation_AcceptButton {
            get {
                return ResourceManager.GetString("PushConfirmation_AcceptButton", resourceCulture);
            }
        }

        internal static string PushConfirmation_CancelButton {
            get {
                return ResourceManager.GetString("PushConfirmation_CancelButton", resourceCulture);
            }
        }

        internal static string PushConfirmation_Message {
            get {
                return ResourceManager.GetString("PushConfirmation_Message", resourceCulture);
            }
        }

        internal static string PushConfirmation_Title {
            get {
                return ResourceManager.GetString("PushConfirmation_Title", resourceCulture);
            }
        }

        internal static string PushDialogTitle_Aborted {
            get {
                return ResourceManager.GetString("PushDialogTitle_Aborted", resourceCulture);
            }
        }

        internal static string PushDialogTitle_Canceled {
            get {
                return ResourceManager.GetString("PushDialogTitle_Canceled", resourceCulture);
            }
        }

        internal static string PushDialogTitle_Canceling {
            get {
                return ResourceManager.GetString("PushDialogTitle_Canceling", resourceCulture);
            }
        }

        internal static string PushDialogTitle_Error {
            get {
                return ResourceManager.GetString("PushDialogTitle_Error", resourceCulture);
            }
        }

        internal static string PushDialogTitle_Running {
            get {
                return ResourceManager.GetString("PushDialogTitle_Running", resourceCulture);
            }
        }

        internal static string PushDialogTitle_Success {
            get {
                return ResourceManager.GetString("PushDialogTitle_Success", resourceCulture);
            }
        }

        internal static string PushWillCreateAnUpstreamBranchButtonText {
            get {
                return ResourceManager.GetString("PushWillCreateAnUpstreamBranchButtonText", resourceCulture);
            }
        }

        internal static string PushWillCreateAnUpstreamBranchMessage {
            get {
                return ResourceManager.GetString("PushWillCreateAnUpstreamBranchMessage", resourceCulture);
            }
        }

        internal static string RecentMessagesArrowTooltip {
            get {
                return ResourceManager.GetString("RecentMessagesArrowTooltip", resourceCulture);
            }
        }

        internal static string RetrieveBoundDatabaseProgressAborted {
            get {
                return ResourceManager.GetString("RetrieveBoundDatabaseProgressAborted", resourceCulture);
            }
        }

        internal static string RetrieveBoundDatabaseProgressCancelled {
            get {
                return ResourceManager.GetString("RetrieveBoundDatabaseProgressCancelled", resourceCulture);
            }
        }

        internal static string RetrieveBoundDatabaseProgressCancelling {
            get {
                return ResourceManager.GetString("RetrieveBoundDatabaseProgressCancelling", resourceCulture);
            }
        }

        internal static string RetrieveBoundDatabaseProgressRunning {
            get {
                return ResourceManager.GetString("RetrieveBoundDatabaseProgressRunning", resourceCulture);
            }
        }

        internal static string RetrieveBoundDatabaseProgressSuccess {
            get {
                return ResourceManager.GetString("RetrieveBoundDatabaseProgressSuccess", resourceCulture);
            }
        }

        internal static string RetrieveConflictedDependenciesConfirmation {
            get {
                return ResourceManager.GetString("RetrieveConflictedDependenciesConfirmation", resourceCulture);
            }
        }

        internal static string RetrieveConflictedDependenciesConfirmationTitle {
            get {
                return ResourceManager.GetString("RetrieveConflictedDependenciesConfirmationTitle", resourceCulture);
            }
        }

        internal static string RevertBoundDatabaseProgressAborted {
            get {
                return ResourceManager.GetString("RevertBoundDatabaseProgressAborted", resourceCulture);
            }
        }

        internal static string RevertBoundDatabaseProgressCancelled {
            get {
                return ResourceManager.GetString("RevertBoundDatabaseProgressCancelled", resourceCulture);
            }
        }

        internal static string RevertBoundDatabaseProgressCancelling {
            get {
                return ResourceManager.GetString("RevertBoundDatabaseProgressCancelling", resourceCulture);
            }
        }

        internal static string RevertBoundDatabaseProgressRunning {
            get {
                return ResourceManager.GetString("RevertBoundDatabaseProgressRunning", resourceCulture);
            }
        }

        internal static string RevertBoundDatabaseProgressSuccess {
            get {
                return ResourceManager.GetString("RevertBoundDatabaseProgressSuccess", resourceCulture);
            }
        }

        internal static string RevertChangesFormActionOnRevert {
            get {
                return ResourceManager.GetString("RevertChangesFormActionOnRevert", resourceCulture);
            }
        }

        internal static string RevertChangesFormCancelButton {
            get {
                return ResourceManager.GetString("RevertChangesFormCancelButton", resourceCulture);
            }
        }

        internal static string RevertChangesFormRevertSelected {
            get {
                return ResourceManager.GetString("RevertChangesFormRevertSelected", resourceCulture);
            }
        }

        internal static string RevertChangesFormTitle {
            get {
                return ResourceManager.GetString("RevertChangesFormTitle", resourceCulture);
            }
        }

        internal static string RevertChangesFormUndoPrefix {
            get {
                return ResourceManager.GetString("RevertChangesFormUndoPrefix", resourceCulture);
            }
        }

        internal static string RevertChangesNoChangeSetMessage {
            get {
                return ResourceManager.GetString("RevertChangesNoChangeSetMessage", resourceCulture);
            }
        }

        internal static string RevertChangesNoChangesMessage {
            get {
                return ResourceManager.GetString("RevertChangesNoChangesMessage", resourceCulture);
            }
        }

        internal static string RevertHelpText {
            get {
                return ResourceManager.GetString("RevertHelpText", resourceCulture);
            }
        }

        internal static string RevisionNumber {
            get {
                return ResourceManager.GetString("RevisionNumber", resourceCulture);
            }
        }

        internal static string RightClickCommitText {
            get {
                return ResourceManager.GetString("RightClickCommitText", resourceCulture);
            }
        }

        internal static string RightClickConfigureDataText {
            get {
                return ResourceManager.GetString("RightClickConfigureDataText", resourceCulture);
            }
        }

        internal static string RightClickConfigureFilteringText {
            get {
                return ResourceManager.GetString("RightClickConfigureFilteringText", resourceCulture);
            }
        }

        internal static string RightClickLinkText {
            get {
                return ResourceManager.GetString("RightClickLinkText", resourceCulture);
            }
        }

        internal static string RightClickLockText {
            get {
                return ResourceManager.GetString("RightClickLockText", resourceCulture);
            }
        }

        internal static string RightClickOpenCommandPromptText {
            get {
                return ResourceManager.GetString("RightClickOpenCommandPromptText", resourceCulture);
            }
        }

        internal static string RightClickRetrieveText {
            get {
                return ResourceManager.GetString("RightClickRetrieveText", resourceCulture);
            }
        }

        internal static string RightClickRevertChangesText {
            get {
                return ResourceManager.GetString("RightClickRevertChangesText", resourceCulture);
            }
        }

        internal static string RightClickShowHistoryText {
            get {
                return ResourceManager.GetString("RightClickShowHistoryText", resourceCulture);
            }
        }

        internal static string RightClickUnlinkText {
            get {
                return ResourceManager.GetString("RightClickUnlinkText", resourceCulture);
            }
        }

        internal static string RightClickUnlockText {
            get {
                return ResourceManager.GetString("RightClickUnlockText", resourceCulture);
            }
        }

        internal static string RuleBuildControlIncludeComboExcludeIf {
            get {
                return ResourceManager.GetString("RuleBuildControlIncludeComboExcludeIf", resourceCulture);
            }
        }

        internal static string RuleBuildControlOperatorColumnHeaderText {
            get {
                return ResourceManager.GetString("RuleBuildControlOperatorColumnHeaderText", resourceCulture);
            }
        }

        internal static string RuleBuildControlOrClauseRowText {
            get {
                return ResourceManager.GetString("RuleBuildControlOrClauseRowText", resourceCulture);
            }
        }

        internal static string RuleBuilderControlAddAndClauseText {
            get {
                return ResourceManager.GetString("RuleBuilderControlAddAndClauseText", resourceCulture);
            }
        }

        internal static string RuleBuilderControlAddNewOrClauseText {
            get {
                return ResourceManager.GetString("RuleBuilderControlAddNewOrClauseText", resourceCulture);
            }
        }

        internal static string RuleBuilderControlAndClauseRowText {
            get {
                return ResourceManager.GetString("RuleBuilderControlAndClauseRowText", resourceCulture);
            }
        }

        internal static string RuleBuilderControlIncludeComboIncludeIf {
            get {
                return ResourceManager.GetString("RuleBuilderControlIncludeComboIncludeIf", resourceCulture);
            }
        }

        internal static string RuleBuilderControlOpBeginsWith {
            get {
                return ResourceManager.GetString("RuleBuilderControlOpBeginsWith", resourceCulture);
            }
        }

        internal static string RuleBuilderControlOpContains {
            get {
                return ResourceManager.GetString("RuleBuilderControlOpContains", resourceCulture);
            }
        }

        internal static string RuleBuilderControlOpDoesNotBeginWith {
            get {
                return ResourceManager.GetString("RuleBuilderControlOpDoesNotBeginWith", resourceCulture);
            }
        }

        internal static string RuleBuilderControlOpDoesNotContain {
            get {
                return ResourceManager.GetString("RuleBuilderControlOpDoesNotContain", resourceCulture);
            }
        }

        internal static string RuleBuilderControlOpDoesNotEndWith {
            get {
                return ResourceManager.GetString("RuleBuilderControlOpDoesNotEndWith", resourceCulture);
            }
        }

        internal static string RuleBuilderControlOpDoesNotEqual {
            get {
                return ResourceManager.GetString("RuleBuilderControlOpDoesNotEqual", resourceCulture);
            }
        }

        internal static string RuleBuilderControlOpEndsWith {
            get {
                return ResourceManager.GetString("RuleBuilderControlOpEndsWith", resourceCulture);
            }
        }

        internal static string RuleBuilderControlOpEquals {
            get {
                return ResourceManager.GetString("RuleBuilderControlOpEquals", resourceCulture);
            }
        }

        internal static string RuleBuilderControlPropertyColumnHeaderText {
            get {
                return ResourceManager.GetString("RuleBuilderControlPropertyColumnHeaderText", resourceCulture);
            }
        }

        internal static string RuleBuilderControlPropertyObjectName {
            get {
                return ResourceManager.GetString("RuleBuilderControlPropertyObjectName", resourceCulture);
            }
        }

        internal static string RuleBuilderControlValueColumnHeaderText {
            get {
                return ResourceManager.GetString("RuleBuilderControlValueColumnHeaderText", resourceCulture);
            }
        }

        internal static string SetUpObjectLocking {
            get {
                return ResourceManager.GetString("SetUpObjectLocking", resourceCulture);
            }
        }

        internal static string SetupTabName {
            get {
                return ResourceManager.GetString("SetupTabName", resourceCulture);
            }
        }

        internal static string ShowHistoryHistoryFor {
            get {
                return ResourceManager.GetString("ShowHistoryHistoryFor", resourceCulture);
            }
        }

        internal static string ShowHistoryNoHistoryAvailable {
            get {
                return ResourceManager.GetString("ShowHistoryNoHistoryAvailable", resourceCulture);
            }
        }

        internal static string ShowHistorySelectVersionCompareForm {
            get {
                return ResourceManager.GetString("ShowHistorySelectVersionCompareForm", resourceCulture);
            }
        }

        internal static string ShowHistorySelectableCloseButton {
            get {
                return ResourceManager.GetString("ShowHistorySelectableCloseButton", resourceCulture);
            }
        }

        internal static string ShowHistorySelectableSelectButton {
            get {
                return ResourceManager.GetString("ShowHistorySelectableSelectButton", resourceCulture);
            }
        }

        internal static string ShowHistoryTitle {
            get {
                return ResourceManager.GetString("ShowHistoryTitle", resourceCulture);
            }
        }

        internal static string SqlServer2000NotSupported {
            get {
                return ResourceManager.GetString("SqlServer2000NotSupported", resourceCulture);
            }
        }

        internal static string SqlServer2000NotSupportedTitle {
            get {
                return ResourceManager.GetString("SqlServer2000NotSupportedTitle", resourceCulture);
            }
        }

        internal static string SqlSourceControlInstalled {
            get {
                return ResourceManager.GetString("SqlSourceControlInstalled", resourceCulture);
            }
        }

        internal static string TableHasNoPk {
            get {
                return ResourceManager.GetString("TableHasNoPk", resourceCulture);
            }
        }

        internal static string TextDifferencePaneBecameLabel {
            get {
                return ResourceManager.GetString("TextDifferencePaneBecameLabel", resourceCulture);
            }
        }

        internal static string TextDifferencePaneWasLabel {
            get {
                return ResourceManager.GetString("TextDifferencePaneWasLabel", resourceCulture);
            }
        }

        internal static string TextDifference_FindInLeft {
            get {
                return ResourceManager.GetString("TextDifference_FindInLeft", resourceCulture);
            }
        }

        internal static string TextDifference_FindInRight {
            get {
                return ResourceManager.GetString("TextDifference_FindInRight", resourceCulture);
            }
        }

        internal static string TextDifference_RevisionSurround {
            get {
                return ResourceManager.GetString("TextDifference_RevisionSurround", resourceCulture);
            }
        }

        internal static string ToCommitListNoChangeSetMessage {
            get {
                return ResourceManager.GetString("ToCommitListNoChangeSetMessage", resourceCulture);
            }
        }

        internal static string ToCommitListNoChangesMessage {
            get {
                return ResourceManager.GetString("ToCommitListNoChangesMessage", resourceCulture);
            }
        }

        internal static string ToCommitListObjectNameColumnHeader {
            get {
                return ResourceManager.GetString("ToCommitListObjectNameColumnHeader", resourceCulture);
            }
        }

        internal static string ToCommitTabHeaderLabelText {
            get {
                return ResourceManager.GetString("ToCommitTabHeaderLabelText", resourceCulture);
            }
        }

        internal static string ToCommitTabName {
            get {
                return ResourceManager.GetString("ToCommitTabName", resourceCulture);
            }
        }

        internal static string ToRetrieveListNoChangesBecauseSharedMessage {
            get {
                return ResourceManager.GetString("ToRetrieveListNoChangesBecauseSharedMessage", resourceCulture);
            }
        }

        internal static string ToRetrieveListNoChangesMessage {
            get {
                return ResourceManager.GetString("ToRetrieveListNoChangesMessage", resourceCulture);
            }
        }

        internal static string ToRetrieveListObjectNameColumnHeader {
            get {
                return ResourceManager.GetString("ToRetrieveListObjectNameColumnHeader", resourceCulture);
            }
        }

        internal static string ToRetrieveTabName {
            get {
                return ResourceManager.GetString("ToRetrieveTabName", resourceCulture);
            }
        }

        internal static string ToRevertListObjectNameColumnHeader {
            get {
                return ResourceManager.GetString("ToRevertListObjectNameColumnHeader", resourceCulture);
            }
        }

        internal static string UnableToExportWithDataCompare {
            get {
                return ResourceManager.GetString("UnableToExportWithDataCompare", resourceCulture);
            }
        }

        internal static string UnlinkConfirmationGeneral {
            get {
                return ResourceManager.GetString("UnlinkConfirmationGeneral", resourceCulture);
            }
        }

        internal static string UnlinkConfirmationTitle {
            get {
                return ResourceManager.GetString("UnlinkConfirmationTitle", resourceCulture);
            }
        }

        internal static string UnlinkConfirmationWithScriptsWarning {
            get {
                return ResourceManager.GetString("UnlinkConfirmationWithScriptsWarning", resourceCulture);
            }
        }

        internal static string UnlinkProgressAbort {
            get {
                return ResourceManager.GetString("UnlinkProgressAbort", resourceCulture);
            }
        }

        internal static string UnlinkProgressCancelled {
            get {
                return ResourceManager.GetString("UnlinkProgressCancelled", resourceCulture);
            }
        }

        internal static string UnlinkProgressCancelling {
            get {
                return ResourceManager.GetString("UnlinkProgressCancelling", resourceCulture);
            }
        }

        internal static string UnlinkProgressRun {
            get {
                return ResourceManager.GetString("UnlinkProgressRun", resourceCulture);
            }
        }

        internal static string UnlinkProgressSuccess {
            get {
                return ResourceManager.GetString("UnlinkProgressSuccess", resourceCulture);
            }
        }

        internal static string CommitInProgressOnExitText {
            get {
                return ResourceManager.GetString("CommitInProgressOnExitText", resourceCulture);
            }
        }

        internal static string CommitInProgressOnExitTitle {
            get {
                return ResourceManager.GetString("CommitInProgressOnExitTitle", resourceCulture);
            }
        }

        internal static string CommitSuccessfullyCompleteToastText {
            get {
                return ResourceManager.GetString("CommitSuccessfullyCompleteToastText", resourceCulture);
            }
        }

        internal static string CommitFailedToastText {
            get {
                return ResourceManager.GetString("CommitFailedToastText", resourceCulture);
            }
        }
    }
}
