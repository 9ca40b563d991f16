/*
 * Menu entry that hands the current results selection to an OpenInExcelController. It is shown and
 * enabled only when licensing is enabled and the controller reports the current selection as
 * valid.
 */
using ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid;
using ZalriLio.SQLPrompt.CommonUI.Excel;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;

public sealed class OpenInExcelMenuCommand : IMenuCommand
{
    private readonly ILicensingStatus _licensingStatus;
    private readonly OpenInExcelController _openInExcelController;

    public OpenInExcelMenuCommand(
        ILicensingStatus licensingStatus,
        IDteAddinServices dteAddinServices,
        IResultsWindow resultsWindow,
        ICapabilityUsagePersister capabilityUsagePersister)
    {
        _licensingStatus = licensingStatus;
        // The controller is created once here and kept for the command's lifetime; Execute
        // delegates to it entirely.
        _openInExcelController = new OpenInExcelController(dteAddinServices, resultsWindow, capabilityUsagePersister);
    }

    public string? Text => null;
    /// <summary>
    /// The &amp;&amp; short-circuits, so the selection check runs only when licensing is enabled.
    /// </summary>
    public bool Visible => _licensingStatus.IsEnabled && _openInExcelController.CurrentSelectionIsValid();
    public bool Enabled => _licensingStatus.IsEnabled && _openInExcelController.CurrentSelectionIsValid();
    public bool Checked => false;

    public void Execute() => _openInExcelController.Execute();
}
