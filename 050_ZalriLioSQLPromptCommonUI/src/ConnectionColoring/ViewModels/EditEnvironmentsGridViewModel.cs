/*
 * Wraps the list of environments being edited in a WPF collection view and offers a
 * restore-defaults command. Restoring removes every environment whose name matches a default
 * category, ignoring case, and then appends fresh default entries. For example, a "prod" entry is
 * replaced by the default "Prod" if one exists, while a custom "Staging" keeps its place.
 */
using ZalriLio.SqlPrompt.Metadata.UI;
using ZalriLio.SqlPrompt.Options.ConnectionColoring;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.ViewModels
{
	class EditEnvironmentsGridViewModel : ViewModelBase
	{
		public ICollectionView Environments { get; set; }

		public ICommand RestoreDefaultsCommand { get; set; }

		public EditEnvironmentsGridViewModel(List<EnvironmentViewModel> environments)
		{
			// The default view keeps the given List as its SourceCollection, which RestoreDefaults
			// later casts back to a List.
			Environments = CollectionViewSource.GetDefaultView(environments);
			RestoreDefaultsCommand = new RelayCommand(RestoreDefaults);
		}

		void RestoreDefaults()
		{
			var defaultCategories = new ServerCategories();
			var environments = (List<EnvironmentViewModel>)Environments.SourceCollection;
			var defaultNames = new HashSet<string>(defaultCategories.Select(x => x.Name));
			// The comparer overload of Contains makes the match case-insensitive even though the
			// set uses the default comparer.
			environments.RemoveAll(x => defaultNames.Contains(x.Name, StringComparer.OrdinalIgnoreCase));
			environments.AddRange(defaultCategories.Select(defaultCategory => new EnvironmentViewModel(defaultCategory)));
			// The List is changed directly and does not raise change notifications, so the view
			// must be refreshed by hand.
			Environments.Refresh();
		}
	}
}
