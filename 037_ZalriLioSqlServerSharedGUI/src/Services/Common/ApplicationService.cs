/*
 * Wires the application's options and exit commands to handlers and owns a temporary file manager
 * for the service's lifetime. The constructor subscribes both handlers and then enables both
 * commands, so they work as soon as the object exists. ShowOptions depends on
 * ApplicationConfiguration, which Ninject sets by property injection after construction. Start and
 * Exit both ask the project service to close the project. Exit calls Application.Exit only when
 * that close call returns true.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Interfaces.ApplicationService;
using ZalriLio.Compare.CommonUI.Interfaces.ExternalEditorService;
using ZalriLio.Compare.CommonUI.Interfaces.ProjectService;
using ZalriLio.DalbeBex.Engine.IO;
using ZalriLio.SqlServer.SharedGUI.Infrastructure.Commands;
using Ninject;

namespace ZalriLio.SqlServer.SharedGUI.Services.Common
{
    internal sealed class ApplicationService : IApplicationService, IDisposable
    {
        private readonly ICommandService m_CommandService;
        private readonly IExternalEditorService m_ExternalEditorService;

        private readonly IProjectService m_ProjectService;


        /// <summary>
        /// No null checks are made. The command service is used at once by the two wiring steps, so
        /// it must be non-null here.
        /// </summary>
        public ApplicationService(IProjectService projectService, ICommandService commandService,
            IExternalEditorService externalEditorService)
        {
            m_ProjectService = projectService;
            m_ExternalEditorService = externalEditorService;
            m_CommandService = commandService;

            HookUpCommands();
            EnableDisableCommands();
        }

        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IApplicationConfiguration ApplicationConfiguration { get; set; }

        /// <summary>
        /// Created once, with the literal prefix shown, when the service is constructed, and
        /// released in Dispose.
        /// </summary>
        public ITemporaryFileManager TemporaryFileManager { get; } = new TemporaryFileManager("SCO");

        public void Start()
        {
            m_ProjectService.ExecCloseProject();
        }

        public void ShowOptions()
        {
            ApplicationConfiguration.ShowApplicationOptions();
        }

        public void Exit()
        {
            if (m_ProjectService.ExecCloseProject()) Application.Exit();
        }

        public void Dispose()
        {
            if (TemporaryFileManager != null) TemporaryFileManager.Dispose();
        }

        private void HookUpCommands()
        {
            m_CommandService[Command.ApplicationOptions].Executer += ShowOptions;
            m_CommandService[Command.ApplicationExit].Executer += Exit;
        }

        private void EnableDisableCommands()
        {
            m_CommandService[Command.ApplicationOptions].Enabled = true;
            m_CommandService[Command.ApplicationExit].Enabled = true;
        }
    }
}
