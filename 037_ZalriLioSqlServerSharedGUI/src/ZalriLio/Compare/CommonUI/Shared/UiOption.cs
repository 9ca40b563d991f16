using System.Collections.Generic;

namespace ZalriLio.Compare.CommonUI.Shared
{
    /// <summary>One comparison option as the options screen lists it: its title, category, state and help text.</summary>
    public class UiOption
    {
        public UiOption(string title, string category, bool isSet, UiOptionDescription description)
        {
            Title = title;
            Category = category;
            IsSet = isSet;
            Description = description;
        }

        public string Title { get; }

        public string Category { get; }

        public bool IsSet { get; set; }

        public UiOptionDescription Description { get; }
    }

    /// <summary>The help text shown for the selected option.</summary>
    public class UiOptionDescription
    {
        public UiOptionDescription(string title, string description)
        {
            Title = title;
            Description = description;
        }

        public string Title { get; }

        public string Description { get; }
    }

    /// <summary>
    /// How options depend on each other and on the data sources: an option that needs another, pairs
    /// that can't both be set, and options that only apply when both sides are of one data source type.
    /// </summary>
    public class OptionDependencies
    {
        private readonly IEnumerable<KeyValuePair<UiOption, UiOption>> m_Required;
        private readonly IEnumerable<KeyValuePair<UiOption, UiOption>> m_MutuallyExclusive;
        private readonly IEnumerable<KeyValuePair<UiOption, DataSourceType>> m_DataSource;

        public OptionDependencies(IEnumerable<KeyValuePair<UiOption, UiOption>> required,
                                  IEnumerable<KeyValuePair<UiOption, UiOption>> mutuallyExclusive,
                                  IEnumerable<KeyValuePair<UiOption, DataSourceType>> dataSource)
        {
            m_Required = required;
            m_MutuallyExclusive = mutuallyExclusive;
            m_DataSource = dataSource;
        }

        /// <summary>Key needs Value: Key can only be set while Value is.</summary>
        public IEnumerable<KeyValuePair<UiOption, UiOption>> GetRequiredOptionDependencies() => m_Required;

        public IEnumerable<KeyValuePair<UiOption, UiOption>> GeMutuallyExclusiveOptions() => m_MutuallyExclusive;

        /// <summary>Key applies only when both sides are of type Value.</summary>
        public IEnumerable<KeyValuePair<UiOption, DataSourceType>> GetDataSourceDependencies() => m_DataSource;
    }
}
