/*
 * Menu entry that runs a ScriptAsInsertController built once in the constructor. It is shown and
 * enabled only when licensing is enabled and the controller reports the current results selection
 * as valid.
 */
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;

public sealed class ScriptAsInsertMenuCommand : IMenuCommand
{
    private readonly ILicensingStatus _licensingStatus;
    private readonly ScriptAsInsertController _scriptAsInsertController;

    public ScriptAsInsertMenuCommand(
        ILicensingStatus licensingStatus,
        IQueryWindowFactory queryWindowFactory,
        IResultsWindow resultsWindow,
        ICapabilityUsagePersister capabilityUsagePersister)
    {
        _licensingStatus = licensingStatus;
        _scriptAsInsertController = new ScriptAsInsertController(
            queryWindowFactory, 
            resultsWindow,
            () => resultsWindow.GetConnectionProperties(),
            capabilityUsagePersister);
    }

    public string? Text => null;
    public bool Visible => _licensingStatus.IsEnabled && _scriptAsInsertController.CurrentSelectionIsValid();
    public bool Enabled => _licensingStatus.IsEnabled && _scriptAsInsertController.CurrentSelectionIsValid();
    public bool Checked => false;

    public void Execute() => _scriptAsInsertController.Execute();
}
