using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using Microsoft.VisualStudio.Shell;
using Ninject;
using Ninject.Modules;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Options;
using Edition = ZalriLio.SqlPrompt.Metadata.Options.Edition;
using ZalriLio.SQLPrompt.CommonPackageCommands.ContextMenuCommands;
using ZalriLio.SQLPrompt.CommonPackageCommands.ResultsGridCommands;
using ZalriLio.SQLPrompt.CommonUI.Commands.FormattingMenu;
using ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.ToolWindow.Contract;
using ZalriLio.SQLPrompt.CommonUI.ValueAwareness;

namespace ZalriLio.SQLPrompt.CommonPackageCommands
{
	/// <summary>
	/// The package the studio loads (its SetSite calls Initialize): begins the add-in's log, builds the add-in's kernel over
	/// the studio's services module the host hands in, starts the licence as BaseConnect does, and
	/// adds each command of this part to the studio's menu command service.
	/// </summary>
	public sealed class SqlPromptPackage : Package
	{
		private readonly INinjectModule _studioServices;

		public SqlPromptPackage(INinjectModule studioServices)
		{
			_studioServices = studioServices;
		}

		public IKernel Kernel { get; private set; }

		protected override void Initialize()
		{
			base.Initialize();
			ZalriLio.SqlPrompt.Metadata.Logging.LogService.GetLogService().InitialiseLogging();
			Kernel = new StandardKernel(new CommonToolWindowModule(), new ValueAwarenessModule(), new PackageModule(), _studioServices);
			Kernel.Get<LicensingWrapper>().Initialize();
			var menuCommandService = Kernel.Get<IMenuCommandService>();
			foreach (var command in CreateCommands())
				menuCommandService.AddCommand(command);
		}

		/// <summary>
		/// Find invalid objects (its provider is out: the engine's DatabaseValidator is in no file) and
		/// the left-out inline EXEC, INSERT to UPDATE and split table entries are not created.
		/// </summary>
		private IEnumerable<MenuCommand> CreateCommands()
		{
			var guids = Kernel.Get<IPackageGuids>();
			var ids = new CommandIdFactory(guids);
			var licensingStatus = Kernel.Get<ILicensingStatus>();
			var editions = Enum.GetValues(typeof(Edition)).Cast<Edition>().ToList();
			yield return new OleCommandPromptMenu(ids.Menu.Guid, editions.Where(e => e.EditionEnabled()).ToList(), licensingStatus);
			yield return new OleCommandPromptMenu(ids.ExpiredMenu.Guid, editions.Where(e => !e.EditionEnabled()).ToList(), licensingStatus);
			yield return Kernel.Get<OleCommandCreateSnippet>();
			yield return Kernel.Get<OleCommandExecuteCurrentStatement>();
			yield return Kernel.Get<OleCommandExecuteCurrentBatch>();
			yield return Kernel.Get<OleCommandExecuteToCursor>();
			yield return Kernel.Get<OleCommandRenameScriptedObject>();
			yield return Kernel.Get<OleCommandScriptAsAlter>();
			yield return Kernel.Get<OleCommandSetActiveStyleSubMenu>();
			yield return Kernel.Get<OleCommandScriptAsInsert>();
			yield return Kernel.Get<OleCommandCopyAsInClause>();
			yield return Kernel.Get<OleCommandOpenInExcel>();
			var formattingMenu = Kernel.Get<FormattingContextMenuCommands>();
			for (var i = 0; i < OleCommandSetActiveStyle.c_NumSetStyleCommands; i++)
				yield return new OleCommandSetActiveStyle(guids.SQLPromptFormattingMenuCommandsGuid, i, formattingMenu);
			foreach (var command in Kernel.Get<ICommandSource>().Commands)
			{
				var id = ids.ForCommonCommand((CommonCommandNames)Enum.Parse(typeof(CommonCommandNames), command.Name));
				yield return new OleCommandAdapter(command, id.Guid, id.ID);
			}
		}
	}
}
