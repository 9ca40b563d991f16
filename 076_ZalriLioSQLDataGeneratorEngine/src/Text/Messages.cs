// The engine's message strings. The texts are not in the tree (they were resources): each is
// written from how its callers use it (placeholders in the order the callers pass them).
namespace ZalriLio.SQLDataGenerator.Engine.Text
{
    internal static class ActionPlanMessages
    {
        internal const string CountTitle = "Count rows in {0}";
        internal const string CountMessage = "Count the rows of {0} for {1}.";
        internal const string TruncateTitle = "Truncate {0}";
        internal const string TruncateMessage = "Truncate table {0}.";
        internal const string DeleteTitle = "Delete from {0}";
        internal const string DeleteMessage = "Delete all rows from {0}.";
        internal const string DeleteMessageReseedIdentity = "Reseed the identity of {0}.";
        internal const string MappedTitle = "Populate {0} from {1}";
        internal const string MappedMessage = "Populate {0} with data from {1}: {2}.";
        internal const string GeneratedTitle = "Populate {0}";
        internal const string GeneratedMessage = "Populate {0} with generated data: {1}.";
        internal const string RunFileTitle = "Script {0}: {1}";
        internal const string RunFileMessage = "Executing file '{0}'";
        internal const string RunScriptTitle = "Script {0}: {1}";
        internal const string RunScriptMessage = "Executing SQL script";
        internal const string PopulationDetailsMapped = "all rows of the mapped data";
        internal const string PopulationDetailsRowCount = "{0} rows";
        internal const string PopulationDetailsProportion = "{0} rows for each row of {1}";
        internal const string PopulationDetailsTime = "for {0}";
    }

    internal static class ProgressDialogMessages
    {
        internal const string CAPCalculateErrorsAndWarnings = "Calculating errors and warnings...";
        internal const string CAPAddingPreScripts = "Adding pre-generation scripts...";
        internal const string CAPCalculatingProjectDependencies = "Calculating project dependencies...";
        internal const string CAPAddingDeleteActions = "Adding delete actions...";
        internal const string CAPAddingCountActions = "Adding count actions...";
        internal const string CAPAddingGenerateActions = "Adding generate actions...";
        internal const string CAPAddingPostScripts = "Adding post-generation scripts...";
        internal const string CTPCreatePreviewCache = "Creating preview cache...";
        internal const string CTPLoadingMappedData = "Loading mapped data...";
        internal const string CTPRunningGenerators = "Running generators...";
    }

    internal static class ExceptionErrorMessages
    {
        internal const string ProportionTargetTableRequired = "Table {0} is populated by proportion but has no target table.";
        internal const string ErrorGeneratingData = "Error generating data for column {0}.";
        internal const string CanNotAccessServerAssignedColumn = "Column {0} is assigned by the server and can not be read.";
        internal const string CircularDependencyDetected = "Circular dependency detected: {0}";
        internal const string ColumnNotAvailableInPreview = "Column is not available in the preview.";
        internal const string FailedLoadAssembly = "Failed to load assembly {0} for type {1}.";
        internal const string FailedToGetClrType = "Failed to get the CLR type of {0}.";
        internal const string GeneratorNeededForThisGeneratorWrapperType = "A generator is needed for generator wrapper type {0}.";
        internal const string CouldNotFindColumnMapping = "Could not find the mapping of column {0}.";
        internal const string NeedIDENT_CURRENTAndIDENT_INCR = "IDENT_CURRENT and IDENT_INCR are needed for table {0}.";
        internal const string NullsNotAllowed = "Nulls are not allowed.";
        internal const string OffsetInvalid = "The offset is invalid.";
        internal const string OffsetPrecission = "The offset must be a whole number of minutes.";
        internal const string OffsetOutOfRange = "The offset must be between -14 and 14 hours.";
        internal const string DateTimeOutOfRange = "The date and time is out of range.";
        internal const string InvalidFieldReference = "Invalid field reference: {0}";
        internal const string GetCharsUnsupportedFieldOffset = "A field offset above Int32.MaxValue is not supported.";
        internal const string ErrorGettingServerAndDatabaseNames = "Error getting the server and database names.";
    }

    internal static class GenerationReportMessages
    {
        internal const string ErrorConnectingTitle = "Error connecting";
        internal const string ErrorConnectingGenerationStopped = "Could not connect to the database: generation stopped.";
        internal const string ErrorConnectingException = "Error: {0}";
        internal const string GenerationFailedGenerationStopped = "Generation failed and was stopped.";
        internal const string GenerationFailedAction = "Action: {0} ({1})";
        internal const string GenerationFailedException = "Error: {0}";
        internal const string ScriptGenerationAbortedError = "Script not run: generation stopped by an error.";
        internal const string ScriptGenerationAbortedCanceled = "Script not run: generation canceled.";
        internal const string ScriptGenerationErrorResultErrorRunningScript = "Error running script {0}: {1}";
        internal const string TableGenerationAbortedError = "Table not populated: generation stopped by an error.";
        internal const string TableGenerationAbortedCanceled = "Table not populated: generation canceled.";
        internal const string TGSRTerminationEventMappedDataEmpty = "The mapped data is empty.";
        internal const string TGSRTerminationEventNoMoreValidForeignKeysNoMore = "There are no more valid foreign keys.";
        internal const string TGSRTerminationEventNoMoreValidForeignKeysNone = "There are no valid foreign keys.";
        internal const string TGSRTerminationEventGeneratorHasNoMoreValues = "The generator of column {0} has no more values.";
        internal const string TGSRRowsInserted = "{0} rows inserted.";
        internal const string TGSRExpectedRowsInserted = "{0} rows expected.";
        internal const string TGSRActualRowsInserted = "{0} rows inserted.";
        internal const string TGSRRowsSkipedInvalidData = "Rows were skipped because of invalid data.";
        internal const string TGSRRowsSkippedDuplicates = "Rows were skipped because of duplicate values.";
        internal const string TGSRMessages = "Messages:";
        internal const string TGSRInvalidRows = "Invalid rows:";
        internal const string TGSROnly5Shown = "Only the first 5 are shown.";
        internal const string TGSRCellToWide = "Value '{0}' is too wide for column {1}.";
        internal const string TGSRCellCanNotBeNull = "Column {0} can not be null.";
        internal const string TGSRCellIsWrongType = "Value '{0}' is the wrong type for column {1}.";
    }

    internal static class ErrorMessages
    {
        internal const string NoProportionTableReferencedTitle = "No proportion table";
        internal const string NoProportionTableReferencedMessage = "Table {0} is populated by proportion but references no table.";
        internal const string ErrorFKMinRepeatsGreaterThanMaxRepeatsTitle = "Foreign key repeats";
        internal const string ErrorFKMinRepeatsGreaterThanMaxRepeatsMessage = "The minimum repeats are greater than the maximum repeats.";
        internal const string ErrorDuringGenerationTitle = "Error during generation";
        internal const string WarningDuringGenerationTitle = "Warning during generation";
        internal const string GetGeneratorMessagesThrewExceptionTitle = "The generator's messages could not be read";
        internal const string TimstampsInFKTitle = "Timestamp in foreign key";
        internal const string TimstampsInFKMessage = "A timestamp column can not be part of a foreign key.";
        internal const string NullMappedTableTitle = "No mapped table";
        internal const string NullMappedTableMessage = "The table is mapped but no source table is set.";
        internal const string NullTableSchemaTitle = "No table schema";
        internal const string NullTableSchemaMessage = "The schema of the mapped table could not be read.";
        internal const string CyclicDependencyTitle = "Cyclic dependency";
        internal const string CyclicDependencyMessage = "The tables depend on each other in a cycle: {0}";
        internal const string UnsupportedTypesInTableTitle = "Unsupported types in table";
        internal const string UnsupportedTableFileTableTitle = "FileTable not supported";
        internal const string UnsupportedTableMessage = "This table can not be populated.";
        internal const string UnsupportedFieldTitle = "Unsupported column";
        internal const string UnsupportedFieldMessage = "This column's type is not supported.";
    }

    internal static class WarningMessages
    {
        internal const string InsertOfFKMayFailTitle = "Insert may fail";
        internal const string InsertOfFKMayFailMessage = "Foreign key {0} references {1}, but the column's generator does not take its values from there: the insert may fail.";
        internal const string NoFieldsInUniqueConstraintAreUniqueTitle = "Unique constraint";
        internal const string NoFieldsInUniqueConstraintAreUniqueMessage = "No column of unique constraint {0} is set to unique values.";
        internal const string DeleteMightFailTitle = "Delete may fail";
        internal const string DeleteMightFailMessage = "Table {0} references this table: the delete may fail.";
    }

    internal static class EngineStatusMessages
    {
        internal const string EmptyScriptIgnored = "Empty script ignored.";
    }

    internal static class ControllerMessages
    {
        internal const string NullSDGProjectWhenGenerating = "No project to generate.";
    }
}
