using ZalriLio.SQLDataGenerator.Engine.Project.ErrorsAndWarnings;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Messages {
    /// <summary>
    /// Information generator messages. These can be raised from external classes in order to inform users
    /// of some data.
    /// </summary>
    public class Info : GeneratorMessage {
        /// <summary>
        /// Create a new generator-specific information message to pass to the user.
        /// </summary>
        /// <param name="title">Title to give the message.</param>
        /// <param name="message">Detailed message to be shown to the user.</param>
        public Info(string title, string message) : base(title, message) { }

        /// <summary>
        /// Programmatic message reference code.
        /// </summary>
        internal override int MessageCode{
            // Same for every Info regardless of title or text; unlike Error's 5 and Warning's 10,
            // so the code alone identifies an information message.
            get { return 12; }
        }

        /// <summary>
        /// Identifier of the information message type (for passing back to the project).
        /// </summary>
        internal override SDGMessageType MessageType{
            // Callers cannot change this; use Warning or Error for another severity.
            get { return SDGMessageType.Information; }
        }
    }
}
