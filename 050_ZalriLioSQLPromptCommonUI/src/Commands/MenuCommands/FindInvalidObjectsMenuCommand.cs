/*
 * Menu entry that opens the find-invalid-objects view with the connection of the first node
 * selected in Object Explorer, or with empty connection properties when nothing is selected.
 * Whether it is shown and enabled depends only on licensing.
 */
using System.Linq;
using ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects;
using ZalriLio.SQLPrompt.CommonUI.ObjectExplorer;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;

public sealed class FindInvalidObjectsMenuCommand : IMenuCommand
{
    private readonly ILicensingStatus _licensingStatus;
    private readonly IFindInvalidObjectsProvider _findInvalidObjectsProvider;
    private readonly IObjectExplorer _objectExplorer;

    public FindInvalidObjectsMenuCommand(
        ILicensingStatus licensingStatus,
        IFindInvalidObjectsProvider findInvalidObjectsProvider,
        IObjectExplorer objectExplorer)
    {
        _licensingStatus = licensingStatus;
        _findInvalidObjectsProvider = findInvalidObjectsProvider;
        _objectExplorer = objectExplorer;
    }

    public string? Text => null;
    public bool Visible => _licensingStatus.IsEnabled;
    public bool Enabled => _licensingStatus.IsEnabled;
    public bool Checked => false;

    public void Execute()
    {
        // ToList enumerates the selection once, so Any and First see the same nodes; when several
        // nodes are selected, only the first node's connection is used.
        var selectedNodes = _objectExplorer.GetSelectedNodes().ToList();
        if (selectedNodes.Any())
        {
            var connectionProperties = selectedNodes.First().GetConnectionProperties();
            _findInvalidObjectsProvider.Show(connectionProperties);
        }
        else
        {
            // An empty selection still opens the view.
            _findInvalidObjectsProvider.Show(ConnectionProperties.Empty);
        }
    }
}
