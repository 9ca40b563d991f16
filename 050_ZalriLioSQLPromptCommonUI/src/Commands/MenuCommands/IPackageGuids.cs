/*
 * Supplies six read-only GUIDs for the common, environment-specific, expired, formatting and
 * tab-coloring command groups and the top-level active style.
 */
using System;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands {
    public interface IPackageGuids {
        Guid SQLPromptCommonCommandsGuid { get; }
        Guid SQLPromptEnvironmentSpecificCommandsGuid { get; }
        Guid SQLPromptExpiredCommandsGuid { get; }
        Guid SQLPromptFormattingMenuCommandsGuid { get; }
        Guid SQLPromptTabColoringCommandsGuid { get; }
        Guid SQLPromptTopLevelActiveStyleGuid { get; }
    }
}
