using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects {
    /// <summary>
    /// Entry point for checking invalid objects; each call covers a single connection.
    /// </summary>
    public interface IFindInvalidObjectsProvider {
        /// <summary>
        /// Shows the initialisation dialogs to start the search for invalid objects
        /// </summary>
        /// <param name="connectionProperties">The connection to search</param>
        void Show(ConnectionProperties connectionProperties);
    }
}
