namespace ZalriLio.SQLDataGenerator.Engine.Project.ErrorsAndWarnings
{
    /// <summary>
    /// Identifies the level of an SDG project message (eg an error) 
    /// </summary>
    public enum SDGMessageType
    {
        /// <summary>
        /// Indicates the message is an error.
        /// </summary>
        Error,
        
        /// <summary>
        /// Indicates the message is a warning.
        /// </summary>
        Warning,

        /// <summary>
        /// Indicates the message provides extra information for the user to ponder.
        /// </summary>
        Information
    }
}
