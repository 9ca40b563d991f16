/*
 * Maintains owner, table and column mappings between source and target for a comparison.
 * GetMappingsState asynchronously computes the current mappings from an input, optionally
 * restoring defaults, reporting percent done and honouring cancellation. InvalidateCache and
 * UpdateProject act on the cache and project the service works from. Mapping calls join an
 * unmapped source and target into one mapped object, unmapping calls split a mapped object back
 * into unmapped ones, and MappingsChanged notifies listeners.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Animation;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Services.Progress;
using ZalriLio.Compare.CommonUI.Shared.ViewModels.Mappings;

namespace ZalriLio.SqlServer.SharedGUI.Services.Mappings
{
    public interface IMappingsService
    {
        // Returns true if the mappings service is for data comparison
        bool IsDataComparison { get; }

        event EventHandler<EventArgs> MappingsChanged;
        
        // Returns the current set of mappings
        Task<MappingsResult> GetMappingsState(MappingsInput input, bool restoreDefaults, IProgress<PercentDone> progress,
            CancellationToken cancel, bool refreshContents = true);

        void InvalidateCache();

        void UpdateProject(IProject project);
    
        // Map OneToOne
        MappedOwner MapOwners(UnmappedOwner source, UnmappedOwner target);
        MappedTable MapTables(UnmappedTable source, UnmappedTable target);

        // Map OneToOne Column
        MappedColumn MapColumns(MappedTable table, UnmappedColumn source, UnmappedColumn target);
        
        // Unmap owners
        IEnumerable<UnmappedOwner> UnmapOwners(MappedOwner mappedObject);
        /// <summary>
        /// Returns an enumerable, since unmapping one table can yield more than one unmapped table.
        /// </summary>
        IEnumerable<UnmappedTable> UnmapTables(MappedTable mappedObject);

        // Unmap Columns
        IEnumerable<UnmappedColumn> UnmapColumns(MappedTable table, MappedColumn mappedColumn);
    }
}
