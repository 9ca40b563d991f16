/*
 * A message with a severity of information, warning or error, short text and a longer description.
 */
using System;

namespace ZalriLio.InstallerEngine.Interfaces
{
    [Serializable]
    public enum MessageType
    {
        Information,
        Warning,
        Error
    }

    public interface IMessage
    {
        MessageType Type { get; }
        string Text { get; }
        string Description { get; }
    }
}
