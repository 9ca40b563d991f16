namespace ZalriLio.SQLDataGenerator.Engine
{
    /// <summary>
    /// Method of starting the application
    /// </summary>
    public enum ApplicationStartup
    {
        /// <summary>
        /// Start the app with a new project loaded
        /// </summary>
        NEW_PROJECT = 0,
        /// <summary>
        /// Show the app, giving the option to select a new or existing project
        /// </summary>
        EDIT_PROJECT = 1,
        /// <summary>
        /// Start the app, loading the last project
        /// </summary>
        LAST_PROJECT = 2
    }
}
