using System.Data;
using System.IO;
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SqlPrompt.Shell.Api
{
    /// <summary>
    /// A menu entry the host shows: its text (null keeps the host's), state, and what it runs.
    /// </summary>
    public interface IMenuCommand
    {
        string Text { get; }
        bool Visible { get; }
        bool Enabled { get; }
        bool Checked { get; }
        void Execute();
    }

    /// <summary>
    /// Opens a new query window holding a script, connected where the connection is given.
    /// </summary>
    public interface IQueryWindowFactory
    {
        void OpenNewQueryWindow(string initialScript, string title, ConnectionProperties connectionProperties);
    }

    /// <summary>
    /// The host's query windows, as the add-in uses them.
    /// </summary>
    public interface IQueryWindowManager
    {
        TextWriter CreateNewQueryWindow(ConnectionProperties connectionProperties, string title, Control control);

        void MarkAsSaved(TextWriter queryWindowWriter);

        bool ToolWindowSelected();
    }

    /// <summary>
    /// Passed to the rename wizards with the connection factory; they call nothing on it.
    /// </summary>
    public interface IConnectionPropertiesConverter
    {
    }

    public interface IConnectionFactory
    {
        IDbConnection CreateMsDataConnection(ConnectionProperties connectionProperties);
    }

    /// <summary>
    /// Runs one of the host's own named commands, such as "Edit.GoToDefinition".
    /// </summary>
    public interface IDTECommandExecutor
    {
        void ExecuteCommand(string commandName);
    }

    /// <summary>
    /// The host's service provider: a service by its service type, as the interface asked for.
    /// </summary>
    public interface IServiceProviderWrapper
    {
        object GetService(System.Type serviceType, System.Type interfaceType);
    }

    public interface IServiceSource
    {
        void OpenFile(string path, string caption, int line, int column);
    }
}
