/*
 * Presents comparison options as a searchable list grouped under category headings, backed by the
 * full set of OptionViewModel objects and an orchestrator that keeps their states consistent.
 * Whether options are loaded from a project or reset to either set of defaults, each load rebuilds
 * all view models, rewires their events, filters, and forces a dependency pass. Saving hands the
 * wrapped UiOption objects back to the options service. OptionsChanged is raised after each
 * rebuild and on any option's property change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Model.Options;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Options
{
	public class OptionsViewModel : INotifyPropertyChanged
	{
		private readonly OptionViewModelDependenciesOrchestrator m_Dependencies;
		private readonly IOptionsService m_OptionsService;
		private IEnumerable<OptionViewModel> m_AllOptions;
		private string m_Description;

		private string m_DescriptionTitle;
		private string m_FilterText;
		private string m_SearchTerm;

		public OptionsViewModel(IOptionsService optionsService, IEnumerable<IOptionsListItemViewModel> initialOptions = null)
		{
			m_OptionsService = optionsService;
			// Options is the displayed list and includes headings. m_AllOptions holds every option
			// without headings, and saving and filtering read from it.
			Options = new ObservableCollection<IOptionsListItemViewModel>(initialOptions ?? Enumerable.Empty<IOptionsListItemViewModel>());
			m_AllOptions = new List<OptionViewModel>();

			MouseOverOption = new DelegateCommand(ExecMouseOverOption);
			ResetToZalrilioDefaults = new DelegateCommand(_ => ExecResetToZalrilioDefaults());
			ResetToMyDefaults = new DelegateCommand(_ => ExecResetToMyDefaults());
			SaveMyDefaults = new DelegateCommand(_ => ExecSaveMyDefaults());

			m_SearchTerm = "";
			m_FilterText = "";

			m_Dependencies = new OptionViewModelDependenciesOrchestrator();
		}

		public ObservableCollection<IOptionsListItemViewModel> Options { get; }

		public string Description
		{
			get { return m_Description; }
			set
			{
				if (value == m_Description) return;
				m_Description = value;
				OnPropertyChanged();
			}
		}

		public string DescriptionTitle
		{
			get { return m_DescriptionTitle; }
			set
			{
				if (value == m_DescriptionTitle) return;
				m_DescriptionTitle = value;
				OnPropertyChanged();
			}
		}

		public string SearchTerm
		{
			get { return m_SearchTerm; }
			set
			{
				if (value == m_SearchTerm) return;
				m_SearchTerm = value;
				// Filtering runs before the notification, so Options and FilterText are already
				// updated when SearchTerm listeners run.
				FilterOptions();
				OnPropertyChanged();
			}
		}

		public string FilterText
		{
			get { return m_FilterText; }
			set
			{
				if (value == m_FilterText) return;
				m_FilterText = value;
				OnPropertyChanged();
			}
		}

		public ICommand MouseOverOption { get; }
		public ICommand ResetToZalrilioDefaults { get; }
		public ICommand ResetToMyDefaults { get; }
		public ICommand SaveMyDefaults { get; }

		public event PropertyChangedEventHandler PropertyChanged;
		public event EventHandler<EventArgs> OptionsChanged;

		public void UpdateProject(IProject newProject)
		{
			var options = new List<UiOption>();
			foreach (var o in m_AllOptions)
			{
				options.Add(o.GetOption());
			}

			// Every option is saved, not only the ones the current filter shows, and no
			// dependencies are passed.
			m_OptionsService.SaveToProject(newProject, new UiOptions(options, null));
		}

		public void LoadFromProject(IProject project, OptionsInput optionsInput, bool firstTime = false)
		{
			// The types must be stored before ReplaceOptionsWith runs, because its dependency pass
			// reads them.
			m_Dependencies.SetUpDataSourceDependencies(optionsInput.SourceDataSourceType, optionsInput.TargetDataSourceType);
			ReplaceOptionsWith(m_OptionsService.LoadFromProject(project, firstTime));
			if (firstTime)
			{
				// On the first load, the loaded options are written straight back to the project.
				UpdateProject(project);
			}
		}

		public void UpdateFromOtherTabs(OptionsInput optionsInput)
		{
			m_Dependencies.SetUpDataSourceDependencies(optionsInput.SourceDataSourceType, optionsInput.TargetDataSourceType);
			// The existing view models are kept, and only the locks and rules are reapplied for
			// the new types.
			m_Dependencies.ForceOptionUpdateBasedOnDependencies(m_AllOptions);
		}

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		void ExecResetToZalrilioDefaults()
		{
			ReplaceOptionsWith(m_OptionsService.GetZalrilioDefaultOptions());
		}

		void ExecResetToMyDefaults()
		{
			ReplaceOptionsWith(m_OptionsService.GetMyDefaults());
		}

		private void ExecSaveMyDefaults()
		{
			m_OptionsService.SaveMyDefaults(m_AllOptions.Select(x => x.GetOption()));
		}

		private void ExecMouseOverOption(object parameter)
		{
			// Any parameter that is not a UiOptionDescription, including null, clears the
			// description panel.
			var optionDescription = parameter as UiOptionDescription;
			if (optionDescription != null)
			{
				DescriptionTitle = optionDescription.Title;
				Description = optionDescription.Description;
			}
			else
			{
				DescriptionTitle = "";
				Description = "";
			}
		}

		private ObservableCollection<IOptionsListItemViewModel> GetOptionsListFrom(UiOptions uiOptions)
		{
			var optionViewModels = new List<OptionViewModel>();
			foreach (var option in uiOptions.Options)
			{
				optionViewModels.Add(new OptionViewModel(option));
			}

			// Rules are built before the handlers are attached, so building them raises no events.
			// The orchestrator's handler is attached first, so it runs before OptionsChanged is
			// raised.
			m_Dependencies.SetUpInterOptionDependencies(uiOptions.Dependencies, optionViewModels);

			foreach (var viewModel in optionViewModels)
			{
				viewModel.PropertyChanged += m_Dependencies.OnOptionStateChanged;
				viewModel.PropertyChanged += OptionOnPropertyChanged;
			}

			return GetOptionsListFrom(optionViewModels);
		}

		void OptionOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			// This fires on every property change, so IsEditable changes raise OptionsChanged as
			// well as IsChecked changes.
			OptionsChanged?.Invoke(this, EventArgs.Empty);
		}

		private void ReplaceOptionsWith(UiOptions newOptions)
		{
			var newOptionListViewModel = GetOptionsListFrom(newOptions);
			// OfType drops the headings. The result is a query over the new list, which nothing
			// changes afterwards.
			m_AllOptions = newOptionListViewModel.OfType<OptionViewModel>();

			FilterOptions();
			m_Dependencies.ForceOptionUpdateBasedOnDependencies(m_AllOptions);
			OptionsChanged?.Invoke(this, EventArgs.Empty);
		}

		private ObservableCollection<IOptionsListItemViewModel> GetOptionsListFrom(IEnumerable<OptionViewModel> viewModels)
		{
			var items = new ObservableCollection<IOptionsListItemViewModel>();
			// Categories keep the order in which they first appear. Options in A, B, A give
			// heading A with both A options, then heading B with its option.
			foreach (var category in viewModels.Select(x => x.Category).Distinct())
			{
				items.Add(new OptionHeadingViewModel(category));
				foreach (var o in viewModels.Where(x => x.Category == category))
					items.Add(o);
			}
			return items;
		}

		private void FilterOptions()
		{
			// Every space-separated term must match the title or the category, ignoring case. An
			// empty search splits into one empty term, which every option contains, so all options
			// are shown. Extra spaces likewise give empty terms that match everything.
			var terms = SearchTerm.Split(' ');
			var results = m_AllOptions;

			foreach (var term in terms)
			{
				results = results.Where(x => x.Title.Contains(term, StringComparison.CurrentCultureIgnoreCase) ||
											 x.Category.Contains(term, StringComparison.CurrentCultureIgnoreCase));
			}

			Options.ReplaceWith(GetOptionsListFrom(results));
			UpdateFilterText();
		}

		private void UpdateFilterText()
		{
			var matches = Options.OfType<OptionViewModel>().Count();
			var all = m_AllOptions.Count();
			// When 3 of 10 options match, the text is "showing 3 of 10 options". When all options
			// match, it is empty.
			FilterText = matches != all ? $"showing {matches} of {all} options" : "";
		}
	}
}
