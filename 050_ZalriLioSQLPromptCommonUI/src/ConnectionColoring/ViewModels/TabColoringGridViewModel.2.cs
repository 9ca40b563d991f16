/*
 * Edits environment categories and server/database-to-environment assignments, and writes them
 * back to coloring settings. Environments must be built before ConnectionColours, because each
 * connection row is linked to an environment by its name. Saving rewrites the categories only when
 * they differ from the stored ones, then rebuilds every server assignment. It reports usage
 * metrics only when the target is the live settings. Export writes the same data into a fresh
 * ColoringSettings instance instead. Import replaces the whole grid state from an archive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Compression;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using log4net;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Reporting;
using ZalriLio.SqlPrompt.Core.Options;
using ZalriLio.SqlPrompt.Metadata.ConnectionColoring;
using ZalriLio.SqlPrompt.Metadata.UI;
using ZalriLio.SQLPrompt.CommonUI.TabColoring;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.ViewModels
{
    internal class TabColoringGridViewModel : ViewModelBase
    {
        private readonly IColoringSettings _settings;
        /// <summary>
        /// Deep copy of the server assignments as they were at construction. UpdateSettings
        /// compares against it to detect switched environments. The copy constructor and
        /// ImportFromZip keep this same baseline.
        /// </summary>
        private readonly IServersWithCategory _previousServersWithCategory;

        private readonly IUsageReporter _usageReporter;

        public event Action CategoriesChanged;
        public event Action SettingsSaved;
        public List<EnvironmentViewModel> Environments { get; set; }

        /// <summary>
        /// Returns a new sequence on each read: all environments, then a new Separator, then a new
        /// edit-link item.
        /// </summary>
        public IEnumerable<object> EnvironmentsWithEditLink => Environments.Concat<object>(new object[]
        {
            new Separator(),
            new EditEnvironmentsHyperLinkViewModel()
        });

        /// <summary>
        /// UpdateSettings casts every item of SourceCollection to ColoredConnectionViewModel, so
        /// this view must hold only those items.
        /// </summary>
        public ICollectionView ConnectionColours { get; private set; }

        public bool UseFlatColors { get; set; }

        public TabColoringGridViewModel(IColoringSettings settings, IUsageReporter reporter)
        {
            _settings = settings;
            _usageReporter = reporter;

            Environments = settings.Categories.Select(x => new EnvironmentViewModel(x)).ToList();

            ConnectionColours = CollectionViewSource.GetDefaultView(GetConnectionColorViewModels(settings).ToList());

            UseFlatColors = settings.Categories.UseFlatColors;

            _previousServersWithCategory = settings.ColoredServers.DeepClone();
        }

        /// <summary>
        /// Copies another grid's state with new EnvironmentViewModel instances, so edits made here
        /// do not change the source. Names are deduplicated ignoring case, keeping the first:
        /// "Prod", "prod", "" becomes just "Prod". Connection rows whose environment name is no
        /// longer present are dropped.
        /// </summary>
        public TabColoringGridViewModel(TabColoringGridViewModel viewModel)
        {
            var distincts = viewModel.Environments.GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase).Select(x => x.First());

            Environments = distincts.Where(x => !string.IsNullOrEmpty(x.Name)).Select(x => new EnvironmentViewModel(x.Name, x.Color)).ToList();

            // Cannot hit a duplicate key, because grouping has already removed names that differ
            // only by case.
            var environmentLookup = Environments.ToDictionary(x => x.Name, x => x, StringComparer.OrdinalIgnoreCase);

            var colouredConnections = viewModel.ConnectionColours.OfType<ColoredConnectionViewModel>();

            var result = new List<ColoredConnectionViewModel>();

            foreach (var coloredServerAndDatabase in colouredConnections)
            {
                if (environmentLookup.TryGetValue(coloredServerAndDatabase.Environment.Name, out var environment))
                    result.Add(new ColoredConnectionViewModel(coloredServerAndDatabase.Server, coloredServerAndDatabase.Database, environment));
            }

            ConnectionColours = CollectionViewSource.GetDefaultView(result);

            UseFlatColors = viewModel.UseFlatColors;
            _settings = viewModel._settings;
            _usageReporter = viewModel._usageReporter;
            _previousServersWithCategory = viewModel._previousServersWithCategory;
            // The event delegates are copied, so subscribers to the source grid are also notified
            // by this copy.
            SettingsSaved = viewModel.SettingsSaved;
            CategoriesChanged = viewModel.CategoriesChanged;
        }

        /// <summary>
        /// Saves to the live settings. CategoriesChanged fires only when the categories were
        /// rewritten. SettingsSaved always fires, from the private overload.
        /// </summary>
        public void SaveChangesToModel()
        {
            // Now push the server data to settings
            _settings.ColoredServers.Clear();
            SaveChangesToModel(_settings, out var categoriesChanged);

            if (categoriesChanged)
                OnCategoriesChanged();
        }

        private void SaveChangesToModel(IColoringSettings settings, out bool categoriesChanged)
        {
            // Clearing first means the assignments are rebuilt entirely from ConnectionColours, so
            // rows the user deleted disappear.
            settings.ColoredServers.Clear();

            if (!EnvironmentsAreIdentical(settings.Categories))
            {
                // Colours are captured before Clear, because the metrics need both the old and the
                // new state.
                var originalEnvs = GetEnvironmentColors(settings.Categories);

                settings.Categories.Clear();

                foreach (var environment in Environments)
                {
                    settings.Categories.AddCategory(environment.ToServerCategory());
                }

                // Only live saves produce metrics. An export into a separate settings object does
                // not.
                if (ReferenceEquals(settings, _settings))
                    SendMetricsDueToEnvironmentChanges(originalEnvs, GetEnvironmentColors(settings.Categories));

                settings.Categories.UseFlatColors = UseFlatColors;
                categoriesChanged = true;
            }
            else
            {
                categoriesChanged = false;
            }

            // Runs after the categories are rewritten, so GetCategoryByName finds any newly added
            // names.
            UpdateSettings(settings);
            OnSave();
        }

        /// <summary>
        /// Compares counts to report an addition or a removal, then checks colours for names
        /// present in both maps. For example, old {Dev, Prod} and new {Dev, Prod, Test} with Prod
        /// recoloured reports both Added and ColorChanged.
        /// </summary>
        private void SendMetricsDueToEnvironmentChanges(IDictionary<string, Color> oldEnvs, IDictionary<string, Color> newEnvs)
        {
            var oldEnvCount = oldEnvs.Count();
            var newEnvCount = newEnvs.Count();

            if (oldEnvCount < newEnvCount)
            {
                // environment added
                _usageReporter.ReportFeatureUsage(FeatureUsage.FeatureUsageEventTypeFactory.TabColorEnvironmentAdded());
            } else if (oldEnvCount > newEnvCount)
            {
                //environment removed
                _usageReporter.ReportFeatureUsage(FeatureUsage.FeatureUsageEventTypeFactory.TabColorEnvironmentRemoved());
            }

            if (oldEnvs.Keys.Any(environment => newEnvs.ContainsKey(environment) && (oldEnvs[environment] != newEnvs[environment])))
            {
                //environment color changed
                _usageReporter.ReportFeatureUsage(FeatureUsage.FeatureUsageEventTypeFactory.TabColorEnvironmentColorChanged());
            }
        }

        /// <summary>
        /// Rows without an environment are skipped. For live settings, a row whose server and
        /// database were under a different category name at the baseline reports a switch. For
        /// example, Dev becoming Prod reports one; the name comparison is case-sensitive.
        /// </summary>
        private void UpdateSettings(IColoringSettings settings)
        {
            foreach (ColoredConnectionViewModel item in ConnectionColours.SourceCollection)
            {
                if (item.Environment != null)
                {
                    var category = settings.GetCategoryByName(item.Environment.Name);
                    settings.SetServerCategory(item.Server, item.Database, category, item.IsShared);

                    if (ReferenceEquals(settings, _settings) && _previousServersWithCategory.TryGetCategory(item.Server, item.Database, out var categoryName) && categoryName != category.Name)
                    {
                        _usageReporter.ReportFeatureUsage(FeatureUsage.FeatureUsageEventTypeFactory.TabColorEnvironmentSwitched());
                    }
                }
            }
        }

        /// <summary>
        /// Order-sensitive and exact: reordering, renaming, recolouring, or toggling flat colours
        /// all count as a difference and force a full rewrite.
        /// </summary>
        private bool EnvironmentsAreIdentical(IServerCategories serverCategories)
        {
            if (UseFlatColors != serverCategories.UseFlatColors)
                return false;

            // The categories are wrapped as view models so that both sides compare name and colour
            // strings in the same form.
            var categories = serverCategories.Select(x => new EnvironmentViewModel(x));

            return Environments.SequenceEqual(categories, new EnvironmentViewModelComparer());
        }

        /// <summary>
        /// Evaluated lazily. Connections whose exact-match category is not in Environments are
        /// omitted. Environments must have unique names ignoring case, or ToDictionary throws.
        /// </summary>
        private IEnumerable<ColoredConnectionViewModel> GetConnectionColorViewModels(IColoringSettings settings)
        {
            var environmentLookup = Environments.ToDictionary(x => x.Name, x => x, StringComparer.OrdinalIgnoreCase);

            foreach (var serverAndDatabase in settings.ColoredServers.AllServersAndDatabases)
            {
                var category = settings.GetCategoryForExactMatch(serverAndDatabase.Server, serverAndDatabase.Database);
                if (environmentLookup.TryGetValue(category.Name, out var environment))
                    yield return new ColoredConnectionViewModel(serverAndDatabase.Server, serverAndDatabase.Database, environment, serverAndDatabase.IsShared);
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

        /// <summary>
        /// Writes the current edits without touching the live settings. The private save still
        /// fires SettingsSaved.
        /// </summary>
        public void ExportToZip(ZipArchive zipArchive)
        {
            // Write with the settings as configured, separate from the main settings
            var exportSettings = new ColoringSettings();

            SaveChangesToModel(exportSettings, out _);

            exportSettings.ExportToZip(zipArchive);
        }

        /// <summary>
        /// If the archive cannot be read, the grid is left unchanged. The baseline snapshot and
        /// live settings stay as they were, so later metrics still compare against the state at
        /// construction.
        /// </summary>
        public void ImportFromZip(ZipArchive zipArchive)
        {
            var importSettings = new ColoringSettings();

            if (!importSettings.ImportFromZip(zipArchive))
                return;

            Environments = importSettings.Categories.Select(x => new EnvironmentViewModel(x)).ToList();

            ConnectionColours = CollectionViewSource.GetDefaultView(GetConnectionColorViewModels(importSettings).ToList());

            UseFlatColors = importSettings.Categories.UseFlatColors;

            // New rows will use the first imported environment, or null if none were imported.
            ColoredConnectionViewModel.DefaultEnvironment = Environments.FirstOrDefault();

            RefreshAllBindings();
        }

        /// <summary>
        /// Maps each category name to its parsed colour. The key uses the default case-sensitive
        /// comparison, so names that are exactly equal would make ToDictionary throw.
        /// </summary>
        private static IDictionary<string, Color> GetEnvironmentColors(IServerCategories categories)
        {
            var environments = categories.AllCategoryNames.Select(cn =>
            {
                categories.TryGetCategory(cn, out var category);
                return category;
            });

            return environments.ToDictionary(
                c => c.Name,
                c => ColorConversion.FromHtml(c.Color));
        }

        /// <summary>
        /// SequenceEqual calls only Equals, so the constant hash code does not affect
        /// EnvironmentsAreIdentical.
        /// </summary>
        private class EnvironmentViewModelComparer : IEqualityComparer<EnvironmentViewModel>
        {
            public bool Equals(EnvironmentViewModel x, EnvironmentViewModel y)
            {
                return x.Name == y.Name &&
                       x.Color == y.Color;
            }

            public int GetHashCode(EnvironmentViewModel obj)
            {
                return 0;
            }
        }
    }
}
