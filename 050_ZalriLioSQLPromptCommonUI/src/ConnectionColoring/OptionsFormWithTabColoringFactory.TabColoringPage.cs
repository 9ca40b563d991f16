/*
 * Hosts the connection-coloring grid on a WinForms options page and owns the view model that the
 * grid binds to. The page gets that view model from the factory and places a WPF TabColoringGrid
 * inside the element host when its controls are initialised. Both the page's own Edit environments
 * button and the grid's EditEnvironmentsClicked event open the same environment editor. Accepting
 * the editor swaps in a rebuilt view model and rebinds the grid, so GetServerCategories,
 * GetColoringSettings, Save and RefreshData all act on whichever view model is current.
 */
using ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.Views;
using ZalriLio.SQLPrompt.CommonUI.Help;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SqlPrompt.Options;
using ZalriLio.SqlPrompt.Options.ConnectionColoring;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring
{
	internal partial class TabColoringPage : OptionsPageBase
	{
		/// <summary>
		/// Replaced when the environment editor is accepted, so callers must not cache it.
		/// </summary>
		private TabColoringGridViewModel _settingsViewModel;
		private TabColoringGrid _tabColoringGrid;

		public TabColoringPage(
			AllOptions options, TabColoringGridViewModel viewModel)
			: base(options)
		{
			InitializeComponent();
			_settingsViewModel = viewModel;
		}

		public IEnumerable<ServerCategory> GetServerCategories()
		{
			return _settingsViewModel.Environments.Select(environment => environment.ToServerCategory()).ToList();
		}

		public ICollectionView GetColoringSettings()
		{
			return _settingsViewModel.ConnectionColours;
		}

		protected override void InitialiseControls()
		{
			// The grid only exists from this point on, so the edit handler relies on
			// InitialiseControls having run first.
			_tabColoringGrid = new TabColoringGrid
			{
				DataContext = _settingsViewModel		
			};
			this.elementHost1.Child = _tabColoringGrid;
			// The WinForms button and the WPF grid's event both route to one handler, so both
			// entry points behave identically.
			this._editEnvironmentsButton.Click += (_, _) => EditEnvironmentsButton_Click();
			_tabColoringGrid.EditEnvironmentsClicked += EditEnvironmentsButton_Click;
		}

		public override string Title => "Color";
		public override bool CanRestoreDefaults => false;
		public override HelpContextId HelpId => HelpContextId.OptionsColor;

		public void Save()
		{
			_settingsViewModel.SaveChangesToModel();
		}

		// Clean up any resources being used.
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing)
				{
					components?.Dispose();
				}
				base.Dispose(disposing);
			}
			catch
			{
			}
		}


		private void EditEnvironmentsButton_Click()
		{
			ErrorReporterWithUI.Do(() =>
			{
				// The editor works on this copy, and the page only adopts it if the dialog returns
				// OK.
				var viewModelCopy = new TabColoringGridViewModel(_settingsViewModel);
				// The editor shows gradients when the current settings are not flat, which is why
				// the flag is inverted here.
				using var environmentForm = new EditEnvironmentsForm(new EditEnvironmentsGridViewModel(viewModelCopy.Environments), !_settingsViewModel.UseFlatColors);
				if (environmentForm.ShowDialog() == DialogResult.OK)
				{
					// The editor reports gradient use while the view model stores the flat flag,
					// so the value is inverted back.
					_settingsViewModel = new TabColoringGridViewModel(viewModelCopy) { UseFlatColors = !environmentForm.UseGradientColors };
					// New rows take this shared static default, so it is reset to the first edited
					// environment, or null if none are left.
					ColoredConnectionViewModel.DefaultEnvironment = _settingsViewModel.Environments.FirstOrDefault();
					_tabColoringGrid.DataContext = _settingsViewModel;
				}
			});
		}

		public override void RefreshData()
		{
			_settingsViewModel.RefreshData(this._options.Coloring);				
		}
	}
}
