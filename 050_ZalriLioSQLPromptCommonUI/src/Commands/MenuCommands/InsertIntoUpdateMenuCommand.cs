/*
 * Menu entry that builds an InsertIntoUpdateCommand for the current editor and runs it. It is
 * shown and enabled only while licensing is enabled and an editor window is open.
 */
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;

public sealed class InsertIntoUpdateMenuCommand : IMenuCommand
{
    /// <summary>
    /// Only IsAllowed reads this; the other three services are forwarded to the command built in
    /// Execute.
    /// </summary>
    private readonly ILicensingStatus _licensingStatus;
    private readonly IInteractionService _interactionService;
    private readonly IEditorWindowController _editorWindowController;
    private readonly ICapabilityUsagePersister _capabilityUsagePersister;

    public InsertIntoUpdateMenuCommand(
        ILicensingStatus licensingStatus,
        IInteractionService interactionService, 
        IEditorWindowController editorWindowController,
        ICapabilityUsagePersister capabilityUsagePersister)
    {
        _licensingStatus = licensingStatus;
        _interactionService = interactionService;
        _editorWindowController = editorWindowController;
        _capabilityUsagePersister = capabilityUsagePersister;
    }

    public string? Text => null;
    public bool Visible => IsAllowed();
    public bool Enabled => IsAllowed();
    public bool Checked => false;

    public void Execute() 
    {
        // Unlike most other menu commands here, this constructor takes no empty-string second
        // argument; the name is the GenerateInsertUpdate entry of CommonCommandNames.
        var command = new InsertIntoUpdateCommand(
            CommonCommandNames.GenerateInsertUpdate.Name(),
            _interactionService,
            _editorWindowController,
            _capabilityUsagePersister);

        command.Execute();
    }

    /// <summary>
    /// Recomputed on every read of Visible or Enabled.
    /// </summary>
    private bool IsAllowed() => _licensingStatus.IsEnabled && _editorWindowController.CurrentEditorWindow != null;
}
