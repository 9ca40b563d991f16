/*
 * Keeps option check states and editability in line with rules between options and with the chosen
 * source and target data source types. SetUpInterOptionDependencies turns rule pairs into lookup
 * tables keyed by view model, and SetUpDataSourceDependencies stores the two types.
 * ForceOptionUpdateBasedOnDependencies applies data source locks first and then each option's
 * rules. OnOptionStateChanged reapplies one option's rules when its IsChecked changes, so a change
 * can cascade along chains of rules until the setters' equality checks stop it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using ZalriLio.Compare.CommonUI.Shared;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Options
{
	public class OptionViewModelDependenciesOrchestrator
	{
		DataSourceType m_SourceDataSourceType;
		DataSourceType m_TargetDataSourceType;

		public void SetUpDataSourceDependencies(DataSourceType sourceDataSourceType, DataSourceType targetDataSourceType)
		{
			m_SourceDataSourceType = sourceDataSourceType;
			m_TargetDataSourceType = targetDataSourceType;
		}

		public void SetUpInterOptionDependencies(OptionDependencies dependencies, IEnumerable<OptionViewModel> optionViewModels)
		{
			// Every table is cleared, including the locked list, so rules from an earlier option
			// set never refer to old view models.
			m_RequiresDependencies.Clear();
			m_RequiredByDependencies.Clear();
			m_MutuallyExclusiveDependencies.Clear();
			m_OptionsToEnableOnDataSourceChange.Clear();
			m_DataSourceLockedOptions.Clear();
			foreach (var dependency in dependencies.GetRequiredOptionDependencies())
			{
				// View models are matched to rule options by Title, and SingleOrDefault throws if
				// two view models share a title.
				var optionModel = optionViewModels.SingleOrDefault(x => x.Title == dependency.Key.Title);
				var otherOptionModel = optionViewModels.SingleOrDefault(x => x.Title == dependency.Value.Title);
				AddToDependencyDictionary(m_RequiresDependencies, optionModel, otherOptionModel);
				// A required pair is stored both ways: the first option requires the second, and
				// the second is required by the first.
				AddToDependencyDictionary(m_RequiredByDependencies, otherOptionModel, optionModel);
			}
			foreach (var dependency in dependencies.GeMutuallyExclusiveOptions())
			{
				var optionModel = optionViewModels.SingleOrDefault(x => x.Title == dependency.Key.Title);
				var otherOptionModel = optionViewModels.SingleOrDefault(x => x.Title == dependency.Value.Title);
				AddToDependencyDictionary(m_MutuallyExclusiveDependencies, optionModel, otherOptionModel);
				// Mutual exclusion is symmetric, so each option is listed under the other.
				AddToDependencyDictionary(m_MutuallyExclusiveDependencies, otherOptionModel, optionModel);
			}
			foreach (var dependency in dependencies.GetDataSourceDependencies())
			{
				var optionModel = optionViewModels.SingleOrDefault(x => x.Title == dependency.Key.Title);
				AddToDependencyDictionary(m_OptionsToEnableOnDataSourceChange, dependency.Value, optionModel);
			}
		}

		public void ForceOptionUpdateBasedOnDependencies(IEnumerable<OptionViewModel> optionViewModels)
		{
			// Locks are applied before the per-option rules so that UpdateDependencies skips
			// options the data sources have already locked.
			UpdateViewModelsForDataSources(m_SourceDataSourceType, m_TargetDataSourceType);

			foreach (var optionViewModel in optionViewModels)
			{
				UpdateDependencies(optionViewModel);
			}
		}

		public void OnOptionStateChanged(object sender, PropertyChangedEventArgs e)
		{
			var optionViewModel = sender as OptionViewModel;
			if (optionViewModel == null) return;

			if (e.PropertyName != nameof(OptionViewModel.IsChecked)) return;
			
			UpdateDependencies(optionViewModel);
		}

		void AddToDependencyDictionary<TKey, TV>(IDictionary<TKey, ICollection<TV>> dictionary, TKey key, TV value)
		{
			if (dictionary.ContainsKey(key))
			{
				dictionary[key].Add(value);
			}
			else
			{
				dictionary[key] = new List<TV> { value };
			}
		}

		private void UpdateDependencies(OptionViewModel optionChanged)
		{
			if (m_RequiresDependencies.ContainsKey(optionChanged))
			{
				foreach (var optionViewModel in m_RequiresDependencies[optionChanged])
				{
					// Checking an option also checks each option it requires, and unchecking it
					// leaves those options as they are.
					optionViewModel.IsChecked = optionChanged.IsChecked || optionViewModel.IsChecked;
				}
			}

			if (m_RequiredByDependencies.ContainsKey(optionChanged))
			{
				foreach (var optionViewModel in m_RequiredByDependencies[optionChanged])
				{
					// Unchecking an option unchecks every option that requires it, and checking it
					// leaves them as they are.
					optionViewModel.IsChecked = optionChanged.IsChecked && optionViewModel.IsChecked;
				}
			}

			if (m_MutuallyExclusiveDependencies.ContainsKey(optionChanged))
			{
				foreach (var optionViewModel in m_MutuallyExclusiveDependencies[optionChanged])
				{
					if (m_DataSourceLockedOptions.Contains(optionViewModel)) continue;

					var dependantOptions = false;
					// The partner's own exclusive list includes optionChanged, so the partner
					// stays uneditable while any option it excludes is checked. For example, if B
					// excludes A and C, unchecking A keeps B uneditable while C is checked.
					foreach (var dependency in m_MutuallyExclusiveDependencies[optionViewModel])
					{
						dependantOptions = dependantOptions || dependency.IsChecked;
					}
					optionViewModel.IsEditable = !optionChanged.IsChecked && !dependantOptions;
				}
			}
		}

		void UpdateViewModelsForDataSources(DataSourceType sourceDataSourceType, DataSourceType targetDataSourceType)
		{
			foreach (var dataSourceType in Enum.GetValues(typeof(DataSourceType)).Cast<DataSourceType>())
			{
				if (!m_OptionsToEnableOnDataSourceChange.ContainsKey(dataSourceType)) continue;

				// An option tied to a type is unlocked only when both source and target are that
				// type. If the option is mapped to X, then source X with target Y locks it, while
				// source X with target X unlocks it.
				if(dataSourceType == targetDataSourceType && dataSourceType == sourceDataSourceType)
				{
					foreach (var optionViewModel in m_OptionsToEnableOnDataSourceChange[dataSourceType])
					{
						m_DataSourceLockedOptions.Remove(optionViewModel);
						optionViewModel.IsEditable = true;
					}
					continue;
				}

				foreach (var optionViewModel in m_OptionsToEnableOnDataSourceChange[dataSourceType])
				{
					if (!m_DataSourceLockedOptions.Contains(optionViewModel))
					{
						m_DataSourceLockedOptions.Add(optionViewModel);
					}
					optionViewModel.IsEditable = false;
					// Locked options are also unchecked. Where OnOptionStateChanged is subscribed,
					// this reapplies that option's own rules.
					optionViewModel.IsChecked = false;
				}
			}
		}

		readonly IDictionary<OptionViewModel, ICollection<OptionViewModel>> m_RequiresDependencies = new Dictionary<OptionViewModel, ICollection<OptionViewModel>>();
		readonly IDictionary<OptionViewModel, ICollection<OptionViewModel>> m_RequiredByDependencies = new Dictionary<OptionViewModel, ICollection<OptionViewModel>>();
		readonly IDictionary<OptionViewModel, ICollection<OptionViewModel>> m_MutuallyExclusiveDependencies = new Dictionary<OptionViewModel, ICollection<OptionViewModel>>();
		readonly IDictionary<DataSourceType, ICollection<OptionViewModel>> m_OptionsToEnableOnDataSourceChange = new Dictionary<DataSourceType, ICollection<OptionViewModel>>();

		/// <summary>
		/// Options the data source types currently hold uneditable. The mutual-exclusion pass skips
		/// these options.
		/// </summary>
		readonly ICollection<OptionViewModel> m_DataSourceLockedOptions = new List<OptionViewModel>();
	}
}
