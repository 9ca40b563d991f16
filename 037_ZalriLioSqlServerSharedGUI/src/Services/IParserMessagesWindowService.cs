using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// Presentational details about parser messages.
    /// </summary>
    public interface IParserMessagesWindowService
    {
        /// <summary>
        /// Opens a window that displays the parser messages raised by SQL Compare.
        /// </summary>
        /// <param name="messages">The parser messages</param>
        /// <param name="folderPath">The path to the folder containing the scripts that created the messages</param>
        /// <returns>true if the user wishes to cancel</returns>
        bool DisplayParserMessagesForm(IEnumerable<ParserMessageWrapper> messages, string folderPath);
    }
}
