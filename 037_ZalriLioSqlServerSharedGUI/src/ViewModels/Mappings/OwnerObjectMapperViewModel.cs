/*
 * Adapts the mapper base to database owners. Matching, mapping, unmapping and populating all go to
 * the mappings service and to the owner lists of a MappingsResult. The class adds a Refresh
 * command that reloads through RefreshMappings, and it records whether the service performs a data
 * comparison.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalriLio.Honeycomb.Wpf;
using ZalriLio.Compare.CommonUI.Shared.ViewModels.Mappings;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Persistence;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.Mappings;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection;
using SmartExceptionsUI;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Mappings
{
    public class OwnerObjectMapperViewModel : ObjectMapperViewModelBase<MappedOwner, UnmappedOwner>
    {
        public OwnerObjectMapperViewModel(
            ShowWindowViewModel showWindowViewModel,
            IMappingsService mappingsService,
            IMessageBoxPresenterService errorPresenter,
            PersistenceData persistenceData
        )
            : base(showWindowViewModel, mappingsService, errorPresenter, persistenceData)
        {
            // Refresh is allowed only when a data source is valid and no mapping task is running;
            // RefreshMappings reports its own exceptions.
            RefreshCommand = new RelayCommand(
                async x => await ExecRefresh().ConfigureAwait(false),
                CanExecRefresh
            );

            // Read from the service once, at construction.
            IsDataMappingsService = mappingsService.IsDataComparison;
        }

        public override string SingleObjectName => "owner";
        public override string MultipleObjectName => "owners";

        public RelayCommand RefreshCommand { get; }
        public bool IsDataMappingsService { get; }

        /// <summary>
        /// Repopulates from the cached input and passes restoreDefaults as true to the service;
        /// exceptions propagate to the caller, and the command handler reports them.
        /// </summary>
        public override async Task RestoreDefaults()
        {
            await PopulateFromInput(null, true);
        }

        /// <summary>
        /// A mapped owner matches when the name on either side contains the search text.
        /// </summary>
        protected override bool IsMatch(MappedOwner mappedObject, string searchText)
        {
            return IsMatch(mappedObject.Source, searchText) || IsMatch(mappedObject.Target, searchText);
        }

        /// <summary>
        /// Tests only one side: the source when present, otherwise the target; an item with neither
        /// side never matches.
        /// </summary>
        protected override bool IsMatch(UnmappedOwner unmappedObject, string searchText)
        {
            if (unmappedObject.Source != null)
                return IsMatch(unmappedObject.Source, searchText);
            if (unmappedObject.Target != null)
                return IsMatch(unmappedObject.Target, searchText);

            return false;
        }

        protected override MappedOwner GetMappedObject(UnmappedOwner source, UnmappedOwner target)
        {
            return MappingsService.MapOwners(source, target);
        }

        protected override IEnumerable<UnmappedOwner> GetUnmappedObjects(MappedOwner mappedObject)
        {
            return MappingsService.UnmapOwners(mappedObject);
        }

        protected override void PopulateFromResult(MappingsResult mappingsResult)
        {
            // Both lists are taken from the owner-specific properties of the result, so the other
            // object lists in the result are ignored here.
            m_MappedObjects.ReplaceWith(mappingsResult.MappedOwners);
            m_UnmappedObjects.ReplaceWith(mappingsResult.UnmappedOwners);
        }

        /// <summary>
        /// A case-insensitive substring test that lowercases both strings with the invariant
        /// culture; for example, a search for "dbo" matches "DBO_Archive".
        /// </summary>
        private static bool IsMatch(string owner, string searchText)
        {
            return owner.ToLowerInvariant().Contains(searchText.ToLowerInvariant());
        }

        private async Task ExecRefresh()
        {
            await RefreshMappings();
        }

        private bool CanExecRefresh(object obj)
        {
            return !NoValidDataSource && !MappingsPending;
        }
    }
}
