using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Format.Engine.Loader;
using Format.Engine.Styles;
using Format.Engine.Styles.Loading;
using Ninject;
using Ninject.Modules;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Options;
using ZalriLio.SQLPrompt.CommonUI;
using ZalriLio.SQLPrompt.CommonUI.CheckForUpdates;
using ZalriLio.SQLPrompt.CommonUI.CheckForUpdates.Models;
using ZalriLio.SQLPrompt.CommonUI.Commands.FormattingMenu;
using ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;
using ZalriLio.SQLPrompt.CommonUI.TaskExecuter;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using ZalriLio.Update.Client;

namespace ZalriLio.SQLPrompt.CommonPackageCommands
{
	/// <summary>
	/// The add-in's own pieces the package's commands call. CommonUIModule.cs is out of the build
	/// (it binds three classes left out), so its bindings those commands reach are made here.
	/// </summary>
	public sealed class PackageModule : NinjectModule
	{
		public override void Load()
		{
			// From CommonUIModule: one LicensingWrapper serves the licence interface the commands call.
			Bind<Func<IUpdaterPositioner>>().ToMethod(context => () => context.Kernel.Get<IUpdaterPositioner>());
			Bind<VersionChecker>().ToSelf().InSingletonScope();
			Bind<ICommandSource>().To<CommonCommands>().InSingletonScope();
			Bind<ILicensingStatus, LicensingWrapper>().To<LicensingWrapper>().InSingletonScope();
			Bind<IEditorWindowController>().To<EditorWindowController>().InSingletonScope();

			Bind<IPackageGuids>().To<PackageGuids>().InSingletonScope();
			Bind<ICapabilityUsagePersister>().To<CapabilityUsagePersister>().InSingletonScope();
			Bind<SqlPromptOptions>().ToMethod(context => SqlPromptOptions.Load()).InSingletonScope();
			Bind<ISqlPromptOptions>().To<PackageOptions>().InSingletonScope();
			Bind<StylesManager>().ToMethod(context => new StylesManager(StorageFolders.GetFormattingV2StylesPath())).InSingletonScope();
			// As BaseConnect's Format SQL: the style the options name, 009's built-in default until then.
			Bind<IActiveStyleTracker>().ToMethod(context => new ActiveStyleTracker(
				new FormattingStyle(Guid.Empty, "Default", new Format.Engine.Formatting.Options.LayoutOptions(), StyleSource.BuiltIn, StyleStatus.Private),
				context.Kernel.Get<SqlPromptOptions>().UI, context.Kernel.Get<IStylesSource>())).InSingletonScope();
			Bind<IStylesSource>().To<StylesSource>().InSingletonScope();
			Bind<ICommandRegistrar>().To<CommandRegistrar>().InSingletonScope();
			Bind<FormattingContextMenuCommands>().ToSelf().InSingletonScope();
			Bind<IUpdaterPositioner>().To<UpdaterPositioner>().InSingletonScope();
		}
	}

	/// <summary>
	/// The command groups' GUIDs. No file holds their values (the studio's command table that
	/// registers them is in none): these were chosen for this build.
	/// </summary>
	public sealed class PackageGuids : IPackageGuids
	{
		public Guid SQLPromptCommonCommandsGuid { get; } = new Guid("b1745abd-c724-4bce-be00-e10f39d0c923");
		public Guid SQLPromptEnvironmentSpecificCommandsGuid { get; } = new Guid("5dbddb95-c3b3-49fb-88d0-3e2ced5646b3");
		public Guid SQLPromptExpiredCommandsGuid { get; } = new Guid("3d865a92-cadf-4044-9296-8897d57da6c8");
		public Guid SQLPromptFormattingMenuCommandsGuid { get; } = new Guid("8988b9c4-c5d6-44eb-b1ae-babb8e3f4820");
		public Guid SQLPromptTabColoringCommandsGuid { get; } = new Guid("52416d4f-bb79-4313-ac9c-78dea983c1f8");
		public Guid SQLPromptTopLevelActiveStyleGuid { get; } = new Guid("09b324df-f7c3-439e-800b-deae40e368ab");
	}

	/// <summary>
	/// The add-in's options as the commands read them; Licensed is the licence's.
	/// </summary>
	public sealed class PackageOptions : ISqlPromptOptions
	{
		private readonly SqlPromptOptions _options;

		public PackageOptions(SqlPromptOptions options, ILicensingStatus licensingStatus)
		{
			_options = options;
			IUIOptions = new LicensedUIOptions(options.UI, licensingStatus);
		}

		public IUIOptions IUIOptions { get; }
		public IEngineOptions IEngineOptions => _options.Engine;
		public ILayoutOptions ILayoutOptions => _options.Layout;
		public ITabMagicOptions ITabMagicOptions => null;
		public void SaveOptions() => _options.SaveOptions();
	}

	/// <summary>
	/// The UI options through the interface the commands name: the members they call (the licence,
	/// suggestions, the active style's name, saving) over the add-in's UI options.
	/// </summary>
	public sealed class LicensedUIOptions : IUIOptions
	{
		private readonly ZalriLio.SqlPrompt.Options.UI.UIOptions _ui;
		private readonly ILicensingStatus _licensingStatus;

		public LicensedUIOptions(ZalriLio.SqlPrompt.Options.UI.UIOptions ui, ILicensingStatus licensingStatus)
		{
			_ui = ui;
			_licensingStatus = licensingStatus;
		}

		public bool Licensed => _licensingStatus.IsEnabled;
		public bool SuggestionsEnabled { get => _ui.SuggestionsEnabled; set => _ui.SuggestionsEnabled = value; }
		public string FormatterActiveStyleName { get => _ui.FormatterActiveStyleName; set => _ui.FormatterActiveStyleName = value; }
		public void SaveOptions() => _ui.SaveOptions();
		public event PropertyChangedEventHandler PropertyChanged { add => _ui.PropertyChanged += value; remove => _ui.PropertyChanged -= value; }
		public event EventHandler<PropertiesChangedEventArgs> PropertiesChanged { add => _ui.PropertiesChanged += value; remove => _ui.PropertiesChanged -= value; }

		public event EventHandler EnabledChanged { add => throw new NotSupportedException(); remove => throw new NotSupportedException(); }
		public Font CandidateListUserFont => throw new NotSupportedException();
		public bool CandidateListCompleteEnter { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool MarkSyntaxErrors { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool CandidateListCompleteSpace { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool CandidateListCompleteTab { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool CandidateListOrderColumnsAlphabetically { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool CandidateListCompleteDot { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool CandidateListCompleteComma { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool CandidateListCompleteSquareBrackets { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool CandidateListCompleteParentheses { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool CandidateListCompleteSemicolon { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool CandidateListDisplayTypeInfo { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool ShowSchemaPanel { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public int SchemaPanelDelayMilliseconds { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public int SuggestionsPopupDelayMilliseconds { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool EnableCtrlLeftCtrlRight { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool EnableShiftlLeftShiftRight { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool EnableObjectDefns { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool EnableParamHints { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool EnableLayout { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public int SchemaPanelWidth { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public int SchemaPanelHeight { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool SchemaPanelShowTable { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public int CandidateListWidth { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public int CandidateListHeight { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public float CandidateListColumnDivider { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool CandidateListSaveSizeBetweenSessions { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool CandidateListUseEditorFont { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public string CandidateListUserFontFamily { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public float CandidateListUserFontSize { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public string CurrentStylePath { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool CurrentStyleModified { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool ShowColumnPickerTip { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool ShowSwitchToColumnPickerTip { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool ShowDontDisplayObjectDescriptionBoxTip { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool ShowSnippetTemplateParameterDialog { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool ShowSchemaPrefixes { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool HighlightChanges { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool DisableTabColoring { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool AlwaysRecreateCommands { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public IKeyboardBindingOverrides KeyboardBindingOverrides => throw new NotSupportedException();
		public bool UseCamelHumps { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool ShowExecutionWarnings { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool ShowExecutionWarningsForInnerJoins { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool ShowExecutionWarningsForProcsAndTriggers { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool ShowExecutionWarningsForTruncateStatements { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool EnableSurroundWithPopup { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool EnableHighlightMatchingObjects { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool MigratedStyles { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
	}

	/// <summary>
	/// The styles folder's styles (the user's, then the built-in ones) as the style menu lists them;
	/// each name keeps one Id for the session, and a style whose layout is unchanged keeps its object
	/// (the one the style menu's entry and the active style tracker share).
	/// </summary>
	public sealed class StylesSource : IStylesSource
	{
		private readonly StylesManager _styles;
		private readonly Dictionary<string, Guid> _ids = new Dictionary<string, Guid>();
		private List<FormattingStyle> _built = new List<FormattingStyle>();

		public StylesSource(StylesManager styles)
		{
			_styles = styles;
		}

		public IEnumerable<FormattingStyle> GetStyles()
		{
			return _built = _styles.GetStyles().Select(layout => _built.FirstOrDefault(style => style.LayoutOptions.Equals(layout)) ?? new FormattingStyle(IdOf(layout.Name), layout.Name, layout,
				layout.IsEmbeddedStyle ? StyleSource.BuiltIn : StyleSource.User, StyleStatus.Private)).ToList();
		}

		public FormattingStyle GetStyle(Guid id)
		{
			return GetStyles().FirstOrDefault(style => style.Id == id);
		}

		private Guid IdOf(string name)
		{
			if (!_ids.TryGetValue(name, out var id))
				_ids[name] = id = Guid.NewGuid();
			return id;
		}
	}

	/// <summary>
	/// The add-in's commands by name.
	/// </summary>
	public sealed class CommandRegistrar : ICommandRegistrar
	{
		private readonly Dictionary<string, ICommand> _commands = new Dictionary<string, ICommand>();

		public bool IsRegisteredCommand(string commandName) => _commands.ContainsKey(commandName);

		public void RegisterCommands(IEnumerable<ICommand> command)
		{
			foreach (var each in command)
				_commands[each.Name] = each;
		}

		public ICommand UnregisterCommand(string commandName)
		{
			_commands.TryGetValue(commandName, out var command);
			_commands.Remove(commandName);
			return command;
		}

		public bool ExecuteCommand(string commandName)
		{
			if (!_commands.TryGetValue(commandName, out var command))
				return false;
			command.Execute();
			return true;
		}
	}

	/// <summary>
	/// The update pop-up, at the bottom right of the screen: the update client's two messages as its
	/// check goes on, and its action (INSTALL / FIND OUT MORE) once it offers an update.
	/// </summary>
	public sealed class UpdaterPositioner : IUpdaterPositioner
	{
		public void ShowCheckForUpdatePopup(UpdateFacade updateFacade, UpdateInfo model)
		{
			var message = new Label { Dock = DockStyle.Fill };
			var action = new LinkLabel { Dock = DockStyle.Bottom };
			action.LinkClicked += delegate { updateFacade.PerformAction(); };
			var popup = new Form { Text = ProductInfo.ProductName + " - Check for Updates", Size = new Size(360, 120), ShowInTaskbar = false,
				FormBorderStyle = FormBorderStyle.FixedToolWindow, StartPosition = FormStartPosition.Manual };
			popup.Controls.Add(message);
			popup.Controls.Add(action);
			var area = Screen.PrimaryScreen.WorkingArea;
			popup.Location = new Point(area.Right - popup.Width, area.Bottom - popup.Height);
			Action show = () =>
			{
				message.Text = updateFacade.PrimaryMessage + " " + updateFacade.SecondaryMessage;
				action.Text = updateFacade.ActionName;
				action.Visible = updateFacade.Update != null && updateFacade.State != UpdateFacade.DisplayState.Error;
			};
			popup.Show();
			show();
			updateFacade.StateChanged += (sender, e) => popup.BeginInvoke(show);
		}
	}
}
