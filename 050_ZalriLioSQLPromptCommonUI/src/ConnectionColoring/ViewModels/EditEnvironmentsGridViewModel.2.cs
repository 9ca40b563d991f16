using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using ZalriLio.SqlPrompt.Metadata.ConnectionColoring;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.ViewModels
{
    /// <summary>
    /// Edits the environments list in place; the list passed in is the one the caller keeps, so
    /// restoring defaults changes it directly.
    /// </summary>
    internal class EditEnvironmentsGridViewModel : ViewModelBase
    {
        public ICollectionView Environments { get; set; }
        public ICommand RestoreDefaultsCommand { get; set; }

        public EditEnvironmentsGridViewModel(List<EnvironmentViewModel> environments)
        {
            Environments = CollectionViewSource.GetDefaultView(environments);
            RestoreDefaultsCommand = new RelayCommand(RestoreDefaults);
        }

        private void RestoreDefaults()
        {
            var defaultServerCategories = new ServerCategories();
            // The cast holds only because the constructor always wraps a List of
            // EnvironmentViewModel.
            var environmentList = ((List<EnvironmentViewModel>)Environments.SourceCollection);

            // First, remove all the lines that are going to be replaced anyway
            // which is all the lines that have the same names as the defaults
            var defaultNames = new HashSet<string>(defaultServerCategories.Select(x => x.Name));
            // Names are matched ignoring case, so a user's "prod" is replaced by a default named
            // "Prod", and its colour goes with it.
            environmentList.RemoveAll(x => defaultNames.Contains(x.Name, StringComparer.OrdinalIgnoreCase));

            // Now insert all the defaults, which will go at the end of the list
            environmentList.AddRange(defaultServerCategories.Select(defaultCategory => new EnvironmentViewModel(defaultCategory)));

            // A plain List raises no change notifications, so the view has to be refreshed by
            // hand.
            Environments.Refresh();
        }
    }
}
