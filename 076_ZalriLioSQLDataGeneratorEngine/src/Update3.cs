namespace ZalriLio.SQLDataGenerator.Engine
{
    /// <summary>
    /// How the application opens at start; the numbers are explicit, so stored values keep their
    /// meaning.
    /// </summary>
    public enum APPLICATION_STARTUP
    {
        /// <summary>
        /// Start new
        /// </summary>
        NEW_PROJECT = 0,                    //AS_START_NEW
        /// <summary>
        /// The last project was opened for edit by the application
        /// </summary>
        EDIT_PROJECT = 1,                   //AS_EDIT
        /// <summary>
        /// The last project was opened for the application - if the last project was open in read-only mode, it opens in read-only mode
        /// </summary>
        LAST_PROJECT = 2,                   //AS_LAST
    }

    /// <summary>
    /// Keys of the stored user options. The members have no explicit values, so inserting or
    /// reordering changes the number of every later member.
    /// </summary>
    public enum NAMED_APPLICATION_OPTIONS
    {
        PathToGenerators,                           //GO_PATH_TO_GENERATORS

        PathToConfig,                               //GO_PATH_TO_CONFIG
        
        /// <summary>
        /// Holds an APPLICATION_STARTUP value.
        /// </summary>
        AppStartup,                                 //GO_APP_STARTUP

        /// <summary>
        /// string: The name of the last project opened on exit
        /// Used when AppStartup option is set to APPLICATION_STARTUP.EDIT_PROJECT
        /// </summary>
        AppLastProjectEdited,                       //GO_APP_LAST_PROJECT_EDITED

        /// <summary>
        /// Level name, read and written through LoggingLevelConverter.
        /// </summary>
        LoggingLevel, //this configures the log level of the output log document

        LogFileMaxAgeDays, //Log file age out


        PreviewNumberOfRows, //the number of rows previewed in the Data Sources grid

        DefaultDataSourceType, //Determines whether the datasource window is default to dborgeneratorfile


        DefaultRowGenerationSettingsType,
        DefaultRowGenerationSettingsNumber,
        DefaultRowGenerationSettingsTime,
        TreeViewIncludeGenerator,  //Determines whether or not by default to include generator tree branches
        DefaultSelectIncludeTable, //Determines whether table selected in column dialog
        DefaultInvalidRowBehaviour
    }
}
