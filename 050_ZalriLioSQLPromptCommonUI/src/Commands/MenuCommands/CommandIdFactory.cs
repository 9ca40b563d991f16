/*
 * Builds CommandID values, each a command-set GUID plus a numeric ID, for the extension's menus
 * and commands. Every property creates a new CommandID on each access from GUIDs supplied by
 * IPackageGuids. IDs fall into common, environment-specific, expired, formatting, tab-coloring and
 * top-level style sets. A numeric ID is unique only together with its GUID. The indexed methods
 * turn a zero-based index into an ID counting up from 101.
 */
using System.ComponentModel.Design;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands
{
    public sealed class CommandIdFactory
    {
        private readonly IPackageGuids _packageGuids;

        public CommandIdFactory(IPackageGuids packageGuids)
        {
            _packageGuids = packageGuids;
        }

        /// <summary>
        /// Menu, ExpiredMenu and SetActiveStyleSubMenu all use 1024, but under three different
        /// GUIDs, so they stay distinct commands.
        /// </summary>
        public CommandID Menu => new CommandID(_packageGuids.SQLPromptCommonCommandsGuid, 
            1024);

        public CommandID ExpiredMenu => new CommandID(_packageGuids.SQLPromptExpiredCommandsGuid,
            1024);

        /// <summary>
        /// CreateSnippet, InlineExec and InsertIntoUpdate share the common-commands GUID with
        /// ForCommonCommand, so their numbers share one ID space with the CommonCommandNames
        /// values.
        /// </summary>
        public CommandID CreateSnippet => new CommandID(_packageGuids.SQLPromptCommonCommandsGuid,
            23);

        /// <summary>
        /// The environment-specific set uses the IDs 1 to 4 and 6 to 17, each once, across these
        /// properties.
        /// </summary>
        public CommandID ExecuteCurrentBatch => new CommandID(_packageGuids.SQLPromptEnvironmentSpecificCommandsGuid,
            7);

        public CommandID ExecuteCurrentStatement => new CommandID(_packageGuids.SQLPromptEnvironmentSpecificCommandsGuid,
            6);

        public CommandID ExecuteToCursor => new CommandID(_packageGuids.SQLPromptEnvironmentSpecificCommandsGuid,
            8);

        public CommandID FindInvalidObjects => new CommandID(_packageGuids.SQLPromptEnvironmentSpecificCommandsGuid,
            1);

        public CommandID InlineExec => new CommandID(_packageGuids.SQLPromptCommonCommandsGuid,
            37);

        public CommandID InsertIntoUpdate => new CommandID(_packageGuids.SQLPromptCommonCommandsGuid,
            45);

        public CommandID SplitTable => new CommandID(_packageGuids.SQLPromptEnvironmentSpecificCommandsGuid,
            3);

        public CommandID SmartRename => new CommandID(_packageGuids.SQLPromptEnvironmentSpecificCommandsGuid,
            2);

        public CommandID ScriptAsInsert => new CommandID(_packageGuids.SQLPromptEnvironmentSpecificCommandsGuid,
            12);

        public CommandID CopyAsInClause => new CommandID(_packageGuids.SQLPromptEnvironmentSpecificCommandsGuid,
            13);

        public CommandID CloseUnmodifiedTabs => new CommandID(_packageGuids.SQLPromptEnvironmentSpecificCommandsGuid,
            10);

        public CommandID DuplicateTab => new CommandID(_packageGuids.SQLPromptEnvironmentSpecificCommandsGuid,
            17);

        public CommandID OpenInExcel => new CommandID(_packageGuids.SQLPromptEnvironmentSpecificCommandsGuid,
            14);

        public CommandID RenameScriptedObject => new CommandID(_packageGuids.SQLPromptEnvironmentSpecificCommandsGuid,
            9);

        public CommandID ScriptAsAlter => new CommandID(_packageGuids.SQLPromptEnvironmentSpecificCommandsGuid,
            11);

        public CommandID SelectInObjectExplorer => new CommandID(_packageGuids.SQLPromptEnvironmentSpecificCommandsGuid,
            4);

        public CommandID SetActiveStyleSubMenu => new CommandID(_packageGuids.SQLPromptFormattingMenuCommandsGuid,
            1024);

        public CommandID ShowOpenTabs => new CommandID(_packageGuids.SQLPromptEnvironmentSpecificCommandsGuid,
            16);

        public CommandID ShowTabHistory => new CommandID(_packageGuids.SQLPromptEnvironmentSpecificCommandsGuid,
            15);

        /// <summary>
        /// The ID is the enum's underlying value, so renumbering or reordering CommonCommandNames
        /// changes the IDs this returns.
        /// </summary>
        public CommandID ForCommonCommand(CommonCommandNames name) => new CommandID(_packageGuids.SQLPromptCommonCommandsGuid,
            (int) name);

        /// <summary>
        /// Index 0 gives 101 and index 5 gives 106. The index is not bounded here, so the caller
        /// decides how many IDs the set uses.
        /// </summary>
        public CommandID ForTabColoringEnvironment(int index) => new CommandID(_packageGuids.SQLPromptTabColoringCommandsGuid,
            101 + index);

        /// <summary>
        /// This uses the same offset under the formatting-menu GUID, which also holds
        /// SetActiveStyleSubMenu at 1024. An index of 923 gives 1024 as well, so indices up to 922
        /// stay below it.
        /// </summary>
        public CommandID ForFormattingMenu(int index) => new CommandID(_packageGuids.SQLPromptFormattingMenuCommandsGuid,
            101 + index);

        /// <summary>
        /// This uses the same 101-based offset, under its own GUID.
        /// </summary>
        public CommandID ForTopLevelActiveStyleMenu(int index) =>
            new CommandID(_packageGuids.SQLPromptTopLevelActiveStyleGuid,
                101 + index);
    }
}
