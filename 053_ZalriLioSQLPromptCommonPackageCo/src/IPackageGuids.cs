/*
 * Supplies the command-group GUIDs that the menu handlers pair with numeric IDs to build their
 * CommandIDs.
 */
using System;

namespace ZalriLio.SQLPrompt.CommonPackageCommands
{
	public interface IPackageGuids
	{
		Guid SQLPromptExpiredCommandsGuid { get; }
		Guid SQLPromptTopLevelActiveStyleGuid { get; }
		Guid SQLPromptEnvironmentSpecificCommandsGuid { get; }
		Guid SQLPromptCommonCommandsGuid { get; }
		Guid SQLPromptFormattingMenuCommandsGuid { get; }
	}
}
