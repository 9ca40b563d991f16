/*
 * Exposes Format SQL as an editor-window command with two SQL-scoped chord shortcuts. The
 * constructor passes the base class a delegate that, given a window and a usage persister, runs
 * the shared layout routine with the injected formatter and active-style tracker.
 */
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.Refactor;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Menu
{
    internal class FormatSqlCommand : EditorWindowCommand
    {
        /// <summary>
        /// The lambda captures interactionService, formatter and activeStyleTracker at
        /// construction, so each call reuses those instances. Only the window and persister vary
        /// from call to call.
        /// </summary>
        public FormatSqlCommand(
            string name,
            IInteractionService interactionService,
            IEditorWindowController editorWindowController,
            ICapabilityUsagePersister capabilityUsagePersister,
            Format.Engine.IFormatter formatter,
            Format.Engine.Styles.IActiveStyleTracker activeStyleTracker)
            : base(name,
                "&Format SQL",
                (window, persister) => InvokeFormat(window, interactionService, persister, formatter, activeStyleTracker),
                capabilityUsagePersister,
                editorWindowController,
                null,
                true,
                keyboardShortcuts: new[] { "SQL::Ctrl+K, Ctrl+Y", "SQL::Ctrl+B, Ctrl+L" })
        {
        }

        private static void InvokeFormat(IEditorWindow editorWindow,
            IInteractionService interactionService,
            ICapabilityUsagePersister capabilityUsagePersister,
            Format.Engine.IFormatter formatter,
            Format.Engine.Styles.IActiveStyleTracker activeStyleTracker)
        {
            // Formatting work is delegated entirely, so this class has no state or checks of its
            // own.
            Refactor.Refactor.LayOutSql(editorWindow, interactionService, capabilityUsagePersister, formatter, activeStyleTracker);
        }
    }
}
