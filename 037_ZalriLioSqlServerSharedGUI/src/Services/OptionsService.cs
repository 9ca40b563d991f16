using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Model.Options;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlServer.SharedGUI.Utils.Settings;
using EngineOptions = ZalriLio.DalbeBex.Engine.Options;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// The options screen's list is the engine's options, one a line under its own name (the
    /// screen matches options by title), the Ignore options in one category and the rest in
    /// another. A project's options are its ComparisonOptions; the user's defaults are kept under
    /// "DefaultComparisonOptions" in the engine's text form, the engine's defaults until saved.
    /// The rules between options are in no file, so none are given.
    /// </summary>
    public class OptionsService : IOptionsService
    {
        private static readonly KeyValuePair<UiOption, UiOption>[] NoPairs = new KeyValuePair<UiOption, UiOption>[0];

        private readonly StringSetting m_MyDefaults;

        public OptionsService(IApplicationDetailsService applicationDetails)
        {
            m_MyDefaults = new StringSetting(applicationDetails.GetRegistryKey("UI"), "DefaultComparisonOptions", EngineOptions.Default.ToString());
        }

        public UiOptions LoadFromProject(IProject project, bool firstTime)
        {
            return firstTime ? GetMyDefaults() : ToUiOptions(((SqlServerProject)project).Project.ComparisonOptions);
        }

        public void SaveToProject(IProject project, UiOptions options)
        {
            ((SqlServerProject)project).Project.ComparisonOptions = FromUiOptions(options.Options);
        }

        public UiOptions GetZalrilioDefaultOptions() => ToUiOptions(EngineOptions.Default);

        public UiOptions GetMyDefaults() => ToUiOptions(EngineOptions.FromString(m_MyDefaults.Value));

        public void SaveMyDefaults(IEnumerable<UiOption> options)
        {
            m_MyDefaults.Value = FromUiOptions(options).ToString();
        }

        private static UiOptions ToUiOptions(EngineOptions options)
        {
            var set = new HashSet<Option>(options.GetOptions());
            var list = Enum.GetValues(typeof(Option)).Cast<Option>().Distinct().Select(o =>
            {
                var name = o.ToString();
                return new UiOption(name, name.StartsWith("Ignore") ? "Ignore" : "Behavior",
                    set.Contains(o), new UiOptionDescription(name, ""));
            }).ToList();
            return new UiOptions(list, new OptionDependencies(NoPairs, NoPairs, new KeyValuePair<UiOption, DataSourceType>[0]));
        }

        private static EngineOptions FromUiOptions(IEnumerable<UiOption> options)
        {
            return EngineOptions.FromString(string.Join(",", options.Where(o => o.IsSet).Select(o => o.Title)));
        }
    }
}
