/*
 * Menu entry that starts the split-table wizard for a table chosen in Object Explorer. It is
 * visible only when licensing is enabled and exactly one node of type TableInstance is selected.
 * On click it passes that node's connection properties, schema and table name, with the options'
 * engine, to a new SplitTableCommandAction.
 */
using System.Linq;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.ObjectExplorer;
using ZalriLio.SQLPrompt.CommonUI.Refactor.SplitTable;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Options;
using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;

public sealed class SplitTableMenuCommand : IMenuCommand
{
    private readonly ILicensingStatus _licensingStatus;
    private readonly SqlPromptOptions _options;
    private readonly IObjectExplorer _objectExplorer;
    private readonly IQueryWindowFactory _queryWindowFactory;
    private readonly IConnectionFactory _connectionFactory;

    public SplitTableMenuCommand(
        ILicensingStatus licensingStatus,
        SqlPromptOptions options,
        IObjectExplorer objectExplorer,
        IQueryWindowFactory queryWindowFactory,
        IConnectionFactory connectionFactory)
    {
        _licensingStatus = licensingStatus;
        _options = options;
        _objectExplorer = objectExplorer;
        _queryWindowFactory = queryWindowFactory;
        _connectionFactory = connectionFactory;
    }

    public string? Text => null;
    public bool Visible
    {
        get
        {
            var objectExplorerNodes = _objectExplorer.GetSelectedNodes().ToList();
            return objectExplorerNodes.Count == 1 && _licensingStatus.IsEnabled && objectExplorerNodes[0].NodeType == "TableInstance";
        }
    }
    /// <summary>
    /// Enabled checks licensing only; the single-table rule lives in Visible.
    /// </summary>
    public bool Enabled => _licensingStatus.IsEnabled;
    public bool Checked => false;

    public void Execute()
    {
        // First throws InvalidOperationException when nothing is selected; when several nodes are
        // selected, only the first is used.
        var selectedNode = _objectExplorer.GetSelectedNodes().First();
        // The first name identifier is taken as the table and the second as the schema, while
        // RunSplitTableWizard takes the schema before the table.
        var tableName = selectedNode.NameIdentifiers[0];
        var schemaName = selectedNode.NameIdentifiers[1];
        var connectionProperties = selectedNode.GetConnectionProperties();

        var splitTableCommandAction = new SplitTableCommandAction(_connectionFactory, _options.Engine, _queryWindowFactory);
        splitTableCommandAction.RunSplitTableWizard(connectionProperties, schemaName, tableName);
    }
}
