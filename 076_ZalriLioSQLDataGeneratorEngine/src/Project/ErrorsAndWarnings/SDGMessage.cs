/*
 * Holds one error or warning raised by ErrorsAndWarningsEngine, with a numeric code, a title, its
 * text and the location it refers to. After construction only Location can change; the type is
 * fixed by the factory or constructor used.
 */
namespace ZalriLio.SQLDataGenerator.Engine.Project.ErrorsAndWarnings
{
    public class SDGMessage : IMessage
    {
        internal SDGMessage(int messageCode, string title, string message, SDGMessageType messageType, string location)
        {
            MessageCode = messageCode;
            Title = title;
            Message = message;
            SDGMessageType = messageType;
            Location = location;
        }

        /// <summary>
        /// The constructor is internal, so code outside this assembly creates messages only through
        /// these two factories.
        /// </summary>
        public static SDGMessage CreateError(int messageCode, string title, string message, string location)
        {
            return new SDGMessage(messageCode, title, message, SDGMessageType.Error, location);
        }

        public static SDGMessage CreateWarning(int messageCode, string title, string message, string location)
        {
            return new SDGMessage(messageCode, title, message, SDGMessageType.Warning, location);
        }

        public string Summary
        {
            get { return ToString(); }
        }

        public string Location { get; set; }

        public SDGMessageType SDGMessageType { get; private set; }

        public int MessageCode { get; private set; }
        public string Title { get; private set; }

        public string Message { get; private set; }

        public override string ToString()
        {
            // Title "Bad" and message "Text" give "Bad.Text"; Summary returns exactly this string.
            return string.Format("{0}.{1}", Title, Message);
        }
    }
}
