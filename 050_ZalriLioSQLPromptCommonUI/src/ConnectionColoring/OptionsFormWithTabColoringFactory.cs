/*
 * Wraps another options-form factory and adds a connection-coloring page to every form it builds.
 * It creates one TabColoringGridViewModel from the coloring options and hooks its save and
 * category events to the coloring service. It sets the static default environment before the page
 * can create rows, then adds the page and only afterwards finishes page registration.
 */
using ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Options;
using System;
using System.Linq;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring
{
	public class OptionsFormWithTabColoringFactory : IOptionsFormFactory
	{
		private readonly IOptionsFormFactory _baseFactory;
		private readonly IConnectionColoringConnect _connectionColoring;

		public OptionsFormWithTabColoringFactory(IOptionsFormFactory baseFactory, IConnectionColoringConnect connectionColoring)
		{
			_baseFactory = baseFactory;
			_connectionColoring = connectionColoring;
		}

		public OptionsForm Create(SqlPromptOptions options, ZalriLio.SqlPrompt.Metadata.Options.Edition edition, Func<string> getCurrentQueryText)
		{
			var optionsForm = _baseFactory.Create(options, edition, getCurrentQueryText);

			var coloring = options.Coloring;
			var viewModel = new TabColoringGridViewModel(coloring, UsageReportingService.GetUsageReporter(true));
			viewModel.SettingsSaved += () => _connectionColoring.RefreshColors();
			viewModel.CategoriesChanged += _connectionColoring.RefreshCategories;
			// Must be set before the page or grid creates new rows, because new rows read it.
			ColoredConnectionViewModel.DefaultEnvironment = viewModel.Environments.FirstOrDefault();
			// The lambda receives the form's options, but every page it builds shares this one
			// view model.
			optionsForm.AddPage(x => new TabColoringPage(x, viewModel), "Tabs");
			
			optionsForm.FinishAddingPages();

			return optionsForm;
		}
	}
}
