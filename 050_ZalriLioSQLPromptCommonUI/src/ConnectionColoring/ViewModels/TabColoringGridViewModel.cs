/*
 * Loads coloring settings into editable view models: an ordered list of environments (categories)
 * and a view of server/database rows, each tied to one of those environment objects. The copy
 * constructor makes an edited copy that drops blank and duplicate names and shares the original's
 * settings, baseline and event handlers. Saving clears the server assignments. It rebuilds
 * categories only when they differ, then re-applies every row. It reports usage metrics by
 * comparing before/after state and the constructor's baseline, then raises CategoriesChanged and
 * SettingsSaved in that order. RefreshData reloads everything from imported settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using ZalriLio.SqlPrompt.Options.ConnectionColoring;
using ZalriLio.SqlPrompt.Metadata.UI;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SQLPrompt.CommonUI.TabColoring;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.ViewModels
{
    internal class TabColoringGridViewModel : ViewModelBase
    {
        private readonly ColoringSettings _settings;
        /// <summary>
        /// Baseline taken at construction, which UpdateSettings compares each row's new environment
        /// against to detect switches; the copy constructor shares the same one.
        /// </summary>
        private readonly IServersWithCategory _previousServersWithCategory;
        private readonly IUsageReporter _usageReporter;
        public event Action CategoriesChanged;
        public event Action SettingsSaved;

        public List<EnvironmentViewModel> Environments { get; set; }

        public IEnumerable<object> EnvironmentsWithEditLink
        {
            // Appends a separator and an edit-link item after the environments, giving a list that
            // mixes environment and non-environment items.
            get { return Environments.Concat(new object[] { new Separator(), new EditEnvironmentsHyperLinkViewModel() }); }
        }

        public ICollectionView ConnectionColours { get; private set; }
        public bool UseFlatColors { get; set; }

        public TabColoringGridViewModel(ColoringSettings settings, IUsageReporter reporter)
        {
            _settings = settings;
            _usageReporter = reporter;
            Environments = settings.Categories.All.Select(x => new EnvironmentViewModel(x)).ToList();
            ConnectionColours = CollectionViewSource.GetDefaultView(GetConnectionColorViewModels(settings).ToList());
            UseFlatColors = settings.Categories.UseFlatColors;
            _previousServersWithCategory = settings.ColoredServers.DeepClone();
        }

        public TabColoringGridViewModel(TabColoringGridViewModel viewModel)
        {
            // Keeps only the first of names that differ just by case, e.g. "Prod" then "prod"
            // keeps "Prod"; this keeps the case-insensitive ToDictionary below from hitting
            // duplicate keys.
            var groupedList = viewModel.Environments.GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase).Select(x => x.First());
            Environments = groupedList.Where(x => !string.IsNullOrEmpty(x.Name)).Select(x => new EnvironmentViewModel(x.Name, x.Color)).ToList();
            var environmentsWithNewIndexes = Environments.ToDictionary(x => x.Name, x => x, StringComparer.OrdinalIgnoreCase);
            var serverColors = viewModel.ConnectionColours.OfType<ColoredConnectionViewModel>();
            var copiedServerColors = new List<ColoredConnectionViewModel>();
            foreach (var serverColor in serverColors)
            {
                // Rows whose environment was dropped as blank or duplicate are left out of the
                // copy, and copied rows get IsShared set to false.
                if (environmentsWithNewIndexes.TryGetValue(serverColor.Environment.Name, out var environment))
                {
                    copiedServerColors.Add(new ColoredConnectionViewModel(serverColor.Server, serverColor.Database, environment, false));
                }
            }
            ConnectionColours = CollectionViewSource.GetDefaultView(copiedServerColors);
            UseFlatColors = viewModel.UseFlatColors;

            _settings = viewModel._settings;
            _usageReporter = viewModel._usageReporter;
            _previousServersWithCategory = viewModel._previousServersWithCategory;
            // Handlers are carried over so subscribers of the original are also notified when the
            // copy saves.
            SettingsSaved = viewModel.SettingsSaved;
            CategoriesChanged = viewModel.CategoriesChanged;
        }

        public void SaveChangesToModel()
        {
            _settings.ColoredServers.Clear();
            SaveChangesToModel(_settings);
            OnCategoriesChanged();
            OnSave();
        }

        private void SaveChangesToModel(ColoringSettings settings)
        {
            settings.ColoredServers.Clear();
            var categories = settings.Categories;
            // Categories are only replaced when the flat-colour flag or the ordered name/colour
            // list differs; a mismatched flag always forces this branch, so a changed flag is
            // always written.
            if (!EnvironmentsAreIdentical(categories))
            {
                // The before and after colour maps feed the added/removed/colour-changed metrics.
                var beforeEnvironmentColors = GetEnvironmentColors(categories);

                categories.Clear();
                foreach (var environment in Environments)
                {
                    categories.AddCategory(environment.ToServerCategory());
                }

                var afterEnvironmentColors = GetEnvironmentColors(categories);
                SendMetricsDueToEnvironmentChanges(beforeEnvironmentColors, afterEnvironmentColors);

                categories.UseFlatColors = UseFlatColors;
            }

            // Runs even when categories are unchanged, because ColoredServers was cleared and
            // every row must be written again.
            UpdateSettings(settings);
        }

        private void SendMetricsDueToEnvironmentChanges(IDictionary<string, Color> oldEnvs, IDictionary<string, Color> newEnvs)
        {
            var oldCount = oldEnvs.Count();
            var newCount = newEnvs.Count();

            // Only counts are compared, so removing one environment and adding another in the same
            // save (3 to 3) reports neither.
            if (oldCount < newCount)
            {
                _usageReporter.ReportFeatureUsage("tabcolor.environmentadded");
            }
            else if (oldCount > newCount)
            {
                _usageReporter.ReportFeatureUsage("tabcolor.environmentremoved");
            }

            // A colour change is reported when a name present in both maps has a different colour.
            if (oldEnvs.Keys.Any(environment => newEnvs.ContainsKey(environment) && oldEnvs[environment] != newEnvs[environment]))
            {
                _usageReporter.ReportFeatureUsage("tabcolor.environmentcolorchanged");
            }
        }

        void UpdateSettings(ColoringSettings settings)
        {
            foreach (ColoredConnectionViewModel serverDatabasesAndColor in ConnectionColours.SourceCollection)
            {
                // Rows without an environment are not written, so they disappear from the settings
                // after saving.
                if (serverDatabasesAndColor.Environment != null)
                {
                    var category = settings.GetCategoryByName(serverDatabasesAndColor.Environment.Name);
                    settings.SetServerCategory(serverDatabasesAndColor.Server, serverDatabasesAndColor.Database, category, serverDatabasesAndColor.IsShared);
                    // Only rows that existed in the baseline can report a switch; newly added rows
                    // never do.
                    if (_previousServersWithCategory.TryGetCategory(serverDatabasesAndColor.Server, serverDatabasesAndColor.Database, out var previousColor))
                    {
                        if (previousColor != category.Name)
                        {
                            _usageReporter.ReportFeatureUsage("tabcolor.environmentswitched");
                        }
                    }
                }
            }
        }

        private bool EnvironmentsAreIdentical(IServerCategories serverCategories)
        {
            if (UseFlatColors != serverCategories.UseFlatColors)
            {
                return false;
            }
            var settingsVms = serverCategories.All
                .Select(x => new EnvironmentViewModel(x));
            // SequenceEqual is order-sensitive, so reordering environments counts as a change;
            // names are compared with ==, which is case-sensitive, unlike the dictionaries here.
            return Environments.SequenceEqual(settingsVms, new EnvironmentViewModelComparer());
        }

        private class EnvironmentViewModelComparer : IEqualityComparer<EnvironmentViewModel>
        {
            #region IEqualityComparer<EnvironmentViewModel> Members

            public bool Equals(EnvironmentViewModel x, EnvironmentViewModel y)
            {
                return x.Name == y.Name &&
                       x.Color == y.Color;
            }

            public int GetHashCode(EnvironmentViewModel obj)
            {
                // A constant hash still agrees with Equals, and SequenceEqual compares through
                // Equals only.
                return 0;
            }

            #endregion
        }

        private IEnumerable<ColoredConnectionViewModel> GetConnectionColorViewModels(ColoringSettings settings)
        {
            // Rows reference these same EnvironmentViewModel instances, so edits to an environment
            // show in its rows; lookup ignores case.
            var environmentViewModels = Environments.ToDictionary(x => x.Name, x => x, StringComparer.OrdinalIgnoreCase);

            foreach (var coloredServer in settings.ColoredServers.AllServersAndDatabases)
            {
                var category = settings.GetCategoryForExactMatch(coloredServer.Server, coloredServer.Database);
                // Rows whose exact-match category is not among the environments are skipped.
                if (!environmentViewModels.TryGetValue(category.Name, out var environment))
                {
                    continue;
                }

                // Lazily yielded; callers materialise it with ToList before wrapping it in a
                // collection view.
                yield return new ColoredConnectionViewModel(coloredServer.Server, coloredServer.Database, environment, coloredServer.IsShared);
            }
        }

        private void OnSave()
        {
            SettingsSaved?.Invoke();
        }

        private void OnCategoriesChanged()
        {
            CategoriesChanged?.Invoke();
        }

        private static IDictionary<string, Color> GetEnvironmentColors(IServerCategories categories)
        {
            // Maps each category name to its colour parsed from the HTML colour string, giving the
            // before/after snapshots used for metrics.
            return categories.AllCategoryNames.Select(cn =>
            {
                categories.TryGetCategory(cn, out var category);
                return category;
            }).ToDictionary(c => c.Name, c => ColorConversion.FromHtml(c.Color));
        }

        public void RefreshData(ColoringSettings importedSettings)
        {
            Environments = importedSettings.Categories.All.Select(x => new EnvironmentViewModel(x)).ToList();
            ConnectionColours = CollectionViewSource.GetDefaultView(GetConnectionColorViewModels(importedSettings).ToList());
            UseFlatColors = importedSettings.Categories.UseFlatColors;
            // New rows default to the first environment, or to null when there are none.
            ColoredConnectionViewModel.DefaultEnvironment = Environments.FirstOrDefault();
            // The properties above were replaced without change notifications, so all bindings are
            // refreshed together.
            RefreshAllBindings();
        }
    }
}
