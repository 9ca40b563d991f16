using System;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    /// <summary>
    /// A menu command that acts on the active editor window: enabled while there is one (and, unless
    /// it works without a connection, while that window is connected); running it hands the window
    /// and the usage persister to its action. Written from the callers (FormatSqlCommand,
    /// InsertIntoUpdateCommand, EncapsulateSpCommand, ShowListOfCodeAnalysisIssuesCommand).
    /// </summary>
    public abstract class EditorWindowCommand : DefaultCommandImpl
    {
        private readonly ICapabilityUsagePersister m_CapabilityUsagePersister;
        private readonly IEditorWindowController m_EditorWindowController;
        private readonly bool m_WorksWithoutConnection;

        protected EditorWindowCommand(string name, string caption, Action<IEditorWindow, ICapabilityUsagePersister> commandAction,
            ICapabilityUsagePersister capabilityUsagePersister, IEditorWindowController editorWindowController,
            string tooltip = null, bool worksWithoutConnection = true, int menuIcon = MenuIcons.None, params string[] keyboardShortcuts)
            : base(name, caption, menuIcon, keyboardShortcuts)
        {
            CommandAction = commandAction;
            m_CapabilityUsagePersister = capabilityUsagePersister;
            m_EditorWindowController = editorWindowController;
            m_WorksWithoutConnection = worksWithoutConnection;
            Tooltip = tooltip ?? caption;
        }

        protected Action<IEditorWindow, ICapabilityUsagePersister> CommandAction { get; set; }

        public override string Tooltip { get; }

        public override CommandStatus Status
        {
            get
            {
                var window = m_EditorWindowController.CurrentEditorWindow;
                return window != null && (m_WorksWithoutConnection || window.ConnectionProperties != null)
                    ? CommandStatus.Visible | CommandStatus.Enabled
                    : CommandStatus.Visible;
            }
        }

        protected override void DoAction()
        {
            var window = m_EditorWindowController.CurrentEditorWindow;
            if (window != null)
                CommandAction(window, m_CapabilityUsagePersister);
        }
    }
}
