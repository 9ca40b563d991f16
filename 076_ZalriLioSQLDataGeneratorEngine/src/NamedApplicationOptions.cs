namespace ZalriLio.SQLDataGenerator.Engine
{
    /// <summary>
    /// This is the list of all the options used in the application
    /// </summary>
    public enum NamedApplicationOptions
    {
        PathToGenerators,
        PathToConfig,
        AppStartup,
        /// <summary>
        /// Kept so the last project can be reopened after a crash.
        /// </summary>
        AppLastProjectEdited, //Last project to be edited this is to be used in case of a crash
        PreviewNumberOfRows,
        DefaultDataSourceType,
        DefaultRowGenerationSettingsType,
        DefaultRowGenerationSettingsNumber,
        DefaultRowGenerationSettingsTime,
        TreeViewIncludeGenerator,
        DefaultSelectIncludeTable,
        DefaultInvalidRowBehaviour,
        SharedFolderConfig,
        /// <summary>
        /// Tracked separately from AppLastProjectEdited, for refresh-style projects.
        /// </summary>
        AppLastProjectSqlDataRefreshEdited,
        PythonLibraryPaths,
        DetectedPythonVersion,
        ShowGenerationReportOnCompletion,
        CustomDatafilesFolder,
        /// <summary>
        /// The application folder, which relative data file names are resolved against.
        /// </summary>
        InstallDir
    }
}
