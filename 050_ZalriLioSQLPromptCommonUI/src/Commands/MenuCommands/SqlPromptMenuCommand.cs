/*
 * Menu entry whose only rule is visibility: it is shown when the licensing edition is in the
 * constructor's set, it is always enabled and unchecked, and Execute does nothing.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;

public sealed class SqlPromptMenuCommand : IMenuCommand
{
    private readonly ILicensingStatus _licensingStatus;
    private readonly HashSet<Edition> _editionsWhenVisible;

    public SqlPromptMenuCommand(ILicensingStatus licensingStatus, IEnumerable<Edition> editionsWhenVisible)
    {
        _licensingStatus = licensingStatus;
        // The editions are copied into a HashSet, so duplicates collapse and later changes to the
        // passed sequence have no effect.
        _editionsWhenVisible = new HashSet<Edition>(editionsWhenVisible);
    }

    public string? Text => null;
    public bool Visible => _editionsWhenVisible.Contains(_licensingStatus.Edition);
    public bool Enabled => true;
    public bool Checked => false;
    
    public void Execute() { }
}
