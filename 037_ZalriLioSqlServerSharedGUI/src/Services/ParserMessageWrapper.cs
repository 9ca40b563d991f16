using System.IO;
using ZalriLio.SqlServer.SharedGUI.Forms.ParserMessages;
using EngineParserMessage = ZalriLio.DalbeBex.Engine.ReadFromFolder.ParserMessage;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// An engine parser message as the parser messages form shows it. The engine's message types
    /// are matched by name, as the two enums order them differently.
    /// </summary>
    public class ParserMessageWrapper : IParserMessage
    {
        private readonly EngineParserMessage m_Message;

        public ParserMessageWrapper(EngineParserMessage message)
        {
            m_Message = message;
        }

        public int LineNumber => m_Message.LineNumber;

        public FileInfo File => m_Message.File;

        public string LineText => m_Message.LineText;

        public string ErrorString => m_Message.ErrorString;

        public ParserMessageType Type => (ParserMessageType)System.Enum.Parse(typeof(ParserMessageType), m_Message.Type.ToString());
    }
}
