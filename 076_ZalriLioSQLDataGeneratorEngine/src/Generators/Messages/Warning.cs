using ZalriLio.SQLDataGenerator.Engine.Project.ErrorsAndWarnings;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Messages {
    /// <summary>
    /// Warning generator messages. These can be raised from external classes in order to inform users
    /// of problems.
    /// </summary>
    public class Warning : GeneratorMessage {
        /// <summary>
        /// Creates a new generator-specific warning to pass to the user.
        /// </summary>
        /// <param name="title">Title of the message.</param>
        /// <param name="message">Detailed message to be shown to the user.</param>
        public Warning(string title, string message) : base(title, message) { }

        /// <summary>
        /// Fixed for every Warning; distinct from Error's 5 and Info's 12.
        /// </summary>
        internal override int MessageCode{
            get { return 10; }
        }

        /// <summary>
        /// Fixed by the class, so any Warning reports at warning level whatever its text.
        /// </summary>
        internal override SDGMessageType MessageType{
            get { return SDGMessageType.Warning; }
        }
    }
}
