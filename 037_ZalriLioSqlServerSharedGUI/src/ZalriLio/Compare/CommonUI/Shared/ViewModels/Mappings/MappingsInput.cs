using ZalriLio.Compare.CommonUI.Shared.Extensions;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.SQL;

namespace ZalriLio.Compare.CommonUI.Shared.ViewModels.Mappings
{
    /// <summary>
    /// What the mappings screens are worked out from: the two data sources and the project's
    /// name-matching options.
    /// </summary>
    public class MappingsInput
    {
        public MappingsInput(IDataSource dataSource1, IDataSource dataSource2, bool isCaseSensitive,
            bool includeNewTablesByDefault, MappingOptions mappingOptions)
        {
            MappingOptions = mappingOptions;
            DataSource1 = dataSource1;
            DataSource2 = dataSource2;
            IsCaseSensitive = isCaseSensitive;
            IncludeNewTablesByDefault = includeNewTablesByDefault;
        }

        public IDataSource DataSource1 { get; }
        public IDataSource DataSource2 { get; }
        public bool IsCaseSensitive { get; }
        public bool IncludeNewTablesByDefault { get; }
        public MappingOptions MappingOptions { get; }

        /// <summary>
        /// The project's two data sources; names match case-sensitively when the project treats
        /// items as case sensitive.
        /// </summary>
        public static MappingsInput MappingsInputFromProject(IProject project, bool includeNewTablesByDefault)
        {
            var engineProject = project.GetSCEProject();
            var isCaseSensitive = engineProject.ComparisonOptions.AreAllEnabled(DalbeBex.Engine.Options.CaseSensitiveObjectDefinition);
            return new MappingsInput(engineProject.DataSource1, engineProject.DataSource2, isCaseSensitive, includeNewTablesByDefault,
                isCaseSensitive ? MappingOptions.CaseSensitive : MappingOptions.CaseInsensitive);
        }

        /// <summary>True when either side now points at another source than in other.</summary>
        public bool DatabaseChanged(MappingsInput other)
        {
            return DataSource1.IsDifferentSource(other.DataSource1) || DataSource2.IsDifferentSource(other.DataSource2);
        }
    }
}
