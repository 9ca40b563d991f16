using ZalriLio.SQLDataGenerator.Engine.Project.ErrorsAndWarnings;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Messages {
    /// <summary>
    /// Error generator messages. These can be raised from external classes in order to inform users
    /// of a problem.
    /// </summary>
    public class Error : GeneratorMessage {
        /// <summary>
        /// Creates a new generator-specific error for passing to the user.
        /// </summary>
        /// <param name="title">Title of the message.</param>
        /// <param name="message">Detailed message to be shown to the user.</param>
        public Error(string title, string message) : base(title, message) { }

        /// <summary>
        /// Language-agnostic error number.
        /// </summary>
        internal override int MessageCode{
            // Same for every Error regardless of title or text; differs from Warning's 10 and
            // Info's 12, so the code alone tells the types apart.
            get { return 5; }
        }

        /// <summary>
        /// Error type to report this as.
        /// </summary>
        internal override SDGMessageType MessageType{
            // Severity comes from the class, not the caller.
            get { return SDGMessageType.Error; }
        }
    }
}
