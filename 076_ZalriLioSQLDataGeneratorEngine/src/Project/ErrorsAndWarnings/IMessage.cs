namespace ZalriLio.SQLDataGenerator.Engine.Project.ErrorsAndWarnings
{
    /// <summary>
    /// Shared shape for project errors, warnings and information.
    /// </summary>
    public interface IMessage
    {
        /// <summary>
        /// Flag to indicate if the error is a warning or an error.
        /// </summary>
        SDGMessageType SDGMessageType {get;}

        /// <summary>
        /// The error code assoicated with the error.
        /// </summary>
        int MessageCode { get; }

        /// <summary>
        /// The title of the error.
        /// </summary>
        string Title { get;}

        /// <summary>
        /// The message of the error.
        /// </summary>
        string Message { get;}
    }
}
