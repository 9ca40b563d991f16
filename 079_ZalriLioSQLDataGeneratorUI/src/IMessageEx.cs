using ZalriLio.SQLDataGenerator.Engine.Project.ErrorsAndWarnings;

namespace ZalriLio.SQLDataGenerator.UI
{
    /// <summary>
    /// IMessageEx. This class is IMessage with extra mandatory properties.
    /// </summary>
    public interface IMessageEx : IMessage
    {
        /// <summary>
        /// Heading shown with the message.
        /// </summary>
        string MessageTitle { get; }
        SDGMessageType MessageType { get; }
        /// <summary>
        /// Whether the message is meant to last only a short time.
        /// </summary>
        bool IsTemporary { get; }
    }
}
