/*
 * Menu entry that runs the query without closing afterwards. It is shown and enabled only while
 * licensing is enabled and an editor window is open. Each click builds a new InlineExecCommand
 * from the stored services and executes it at once.
 */
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Shell.Api;
using Format.Engine;
using Format.Engine.Styles;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;

public sealed class InlineExecMenuCommand : IMenuCommand
{
    /// <summary>
    /// Only IsAllowed reads this; the other five services are handed to the command built in
    /// Execute.
    /// </summary>
    private readonly ILicensingStatus _licensingStatus;
    private readonly IInteractionService _interactionService;
    private readonly IEditorWindowController _editorWindowController;
    private readonly ICapabilityUsagePersister _capabilityUsagePersister;
    private readonly IFormatter _formatter;
    private readonly IActiveStyleTracker _activeStyleTracker;

    public InlineExecMenuCommand(
        ILicensingStatus licensingStatus,
        IInteractionService interactionService,
        IEditorWindowController editorWindowController,
        ICapabilityUsagePersister capabilityUsagePersister,
        IFormatter formatter,
        IActiveStyleTracker activeStyleTracker)
    {
        _licensingStatus = licensingStatus;
        _interactionService = interactionService;
        _editorWindowController = editorWindowController;
        _capabilityUsagePersister = capabilityUsagePersister;
        _formatter = formatter;
        _activeStyleTracker = activeStyleTracker;
    }

    public string? Text => null;
    public bool Visible => IsAllowed();
    public bool Enabled => IsAllowed();
    public bool Checked => false;

    public void Execute()
    {
        // A fresh command is built per click, so no command state carries over between clicks; the
        // name comes from CommonCommandNames rather than the environment-specific names, and the
        // second argument is an empty string.
        var command = new InlineExecCommand(
            CommonCommandNames.RunQueryWithoutClosingAfterwards.Name(),
            string.Empty,
            _interactionService,
            _editorWindowController,
            _capabilityUsagePersister,
            _formatter,
            _activeStyleTracker);

        command.Execute();
    }

    /// <summary>
    /// Both checks run on every Visible or Enabled read; the editor check is skipped when licensing
    /// is off.
    /// </summary>
    private bool IsAllowed() => _licensingStatus.IsEnabled && _editorWindowController.CurrentEditorWindow != null;
}
