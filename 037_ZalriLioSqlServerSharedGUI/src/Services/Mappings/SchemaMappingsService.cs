using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Extensions;
using ZalriLio.Compare.CommonUI.Shared.Services.Progress;
using ZalriLio.Compare.CommonUI.Shared.ViewModels.Mappings;
using ZalriLio.DalbeBex.Engine;
using EngineOptions = ZalriLio.DalbeBex.Engine.Options;

namespace ZalriLio.SqlServer.SharedGUI.Services.Mappings
{
    /// <summary>
    /// The schema comparison's mappings, over the engine's owner mappings: both sides are
    /// registered as the comparison registers them and paired by name. Owner maps and unmaps are
    /// recorded as the project's SelectTableEvents (the comparison replays them); the engine
    /// records no table or column pairs, so those are kept for the open screen only.
    /// </summary>
    public class SchemaMappingsService : IMappingsService
    {
        private readonly List<SelectTableEvent> m_Actions = new List<SelectTableEvent>();
        private int m_Written;
        private bool m_Restored;
        private DalbeBexOwnerMappings m_Mappings;

        public bool IsDataComparison => false;

        public event EventHandler<EventArgs> MappingsChanged;

        public async Task<MappingsResult> GetMappingsState(MappingsInput input, bool restoreDefaults, IProgress<PercentDone> progress,
            CancellationToken cancel, bool refreshContents = true)
        {
            if (input?.DataSource1 == null || input.DataSource2 == null)
                return MappingsResult.NoDataSourcesSelected();
            if (restoreDefaults)
            {
                m_Actions.Clear();
                m_Written = 0;
                m_Restored = true;
                m_Mappings = null;
            }
            try
            {
                if (m_Mappings == null)
                    m_Mappings = await Task.Run(() => Load(input), cancel);
            }
            catch (Exception e)
            {
                return MappingsResult.Errored(e);
            }
            if (restoreDefaults)
                MappingsChanged?.Invoke(this, EventArgs.Empty);
            return Result();
        }

        private DalbeBexOwnerMappings Load(MappingsInput input)
        {
            var options = input.IsCaseSensitive ? EngineOptions.CaseSensitiveObjectDefinition : EngineOptions.Default;
            var database1 = ComparisonService.Register(input.DataSource1, options);
            var database2 = ComparisonService.Register(input.DataSource2, options);
            var mappings = new DalbeBexOwnerMappings(input.IsCaseSensitive);
            mappings.CreateMappings(database1, database2);
            CompareHelpers.ApplyTableEvents(mappings, m_Actions);
            mappings.CreateTableMappings();
            return mappings;
        }

        public void InvalidateCache()
        {
            m_Mappings = null;
        }

        /// <summary>
        /// Adds the owner changes made since the last update to the project's own (all of them
        /// replace the project's after defaults were restored).
        /// </summary>
        public void UpdateProject(IProject project)
        {
            var actions = project.GetSCEProject().SelectTableActions;
            if (m_Restored)
                actions.Clear();
            actions.AddRange(m_Actions.Skip(m_Written));
            m_Written = m_Actions.Count;
            m_Restored = false;
        }

        public MappedOwner MapOwners(UnmappedOwner source, UnmappedOwner target)
        {
            var owner1 = m_Mappings.First(m => m.Obj1?.Name == source.Source).Obj1;
            var owner2 = m_Mappings.First(m => m.Obj2?.Name == target.Target).Obj2;
            m_Actions.Add(new SelectTableEvent(SelectTableEventAction.MapOwners, new ZalriLio.SQLDataCompare.Engine.OwnerPairReference(owner1.FullyQualifiedName, owner2.FullyQualifiedName)));
            m_Mappings.Join(owner1, owner2);
            OwnersChanged();
            return new MappedOwner(source.Source, target.Target);
        }

        public IEnumerable<UnmappedOwner> UnmapOwners(MappedOwner mappedObject)
        {
            var mapping = m_Mappings.First(m => m.Obj1?.Name == mappedObject.Source);
            m_Actions.Add(new SelectTableEvent(SelectTableEventAction.UnmapMapping, mapping.Obj1.FullyQualifiedName));
            m_Mappings.Split(mapping);
            OwnersChanged();
            return new[] { new UnmappedOwner(mappedObject.Source, null), new UnmappedOwner(null, mappedObject.Target) };
        }

        // The tables follow the owners, as they do in the comparison.
        private void OwnersChanged()
        {
            m_Mappings.CreateTableMappings();
            MappingsChanged?.Invoke(this, EventArgs.Empty);
        }

        public MappedTable MapTables(UnmappedTable source, UnmappedTable target)
        {
            var tables = m_Mappings.TableMappings;
            return ToMappedTable(tables.Join(tables.FromOne(source.Source.FullQualifiedName).Obj1, tables.FromTwo(target.Target.FullQualifiedName).Obj2));
        }

        public IEnumerable<UnmappedTable> UnmapTables(MappedTable mappedObject)
        {
            var tables = m_Mappings.TableMappings;
            tables.Split(tables.FromOne(mappedObject.Source.FullQualifiedName));
            return new[] { ToUnmappedTable(tables.FromOne(mappedObject.Source.FullQualifiedName)), ToUnmappedTable(tables.FromTwo(mappedObject.Target.FullQualifiedName)) };
        }

        public MappedColumn MapColumns(MappedTable table, UnmappedColumn source, UnmappedColumn target)
        {
            var fields = FieldsOf(table);
            return ToMappedColumn(fields.Join(fields.FirstOrDefault(f => f.Obj1?.Name == source.Source.Name)?.Obj1, fields.FirstOrDefault(f => f.Obj2?.Name == target.Target.Name)?.Obj2));
        }

        public IEnumerable<UnmappedColumn> UnmapColumns(MappedTable table, MappedColumn mappedColumn)
        {
            var fields = FieldsOf(table);
            fields.Split(fields.First(f => f.Obj1?.Name == mappedColumn.Source.Name));
            return new[] { new UnmappedColumn(mappedColumn.Source, null), new UnmappedColumn(null, mappedColumn.Target) };
        }

        private DalbeBexFieldMappings FieldsOf(MappedTable table)
        {
            return m_Mappings.TableMappings.FromOne(table.Source.FullQualifiedName).FieldMappings;
        }

        private MappingsResult Result()
        {
            var owners = m_Mappings.ToList();
            var tables = m_Mappings.TableMappings.ToList();
            return MappingsResult.WithMappings(
                owners.Where(m => m.Obj1 != null && m.Obj2 != null).Select(m => new MappedOwner(m.Obj1.Name, m.Obj2.Name)).ToList(),
                owners.Where(m => m.Obj1 == null || m.Obj2 == null).Select(m => new UnmappedOwner(m.Obj1?.Name, m.Obj2?.Name)).ToList(),
                tables.Where(m => m.Obj1 != null && m.Obj2 != null).Select(ToMappedTable).ToList(),
                tables.Where(m => m.Obj1 == null || m.Obj2 == null).Select(ToUnmappedTable).ToList());
        }

        private static MappedTable ToMappedTable(DalbeBexTableMapping mapping)
        {
            var fields = mapping.FieldMappings.ToList();
            return new MappedTable(ToTable(mapping.Obj1), ObjectMappingType.OneToOne, ToTable(mapping.Obj2),
                fields.Where(f => f.Obj1 != null && f.Obj2 != null).Select(ToMappedColumn).ToList(),
                fields.Where(f => f.Obj1 == null || f.Obj2 == null).Select(f => new UnmappedColumn(ToColumn(f.Obj1), ToColumn(f.Obj2))).ToList());
        }

        private static UnmappedTable ToUnmappedTable(DalbeBexTableMapping mapping)
        {
            return new UnmappedTable(ToTable(mapping.Obj1), ToTable(mapping.Obj2));
        }

        private static MappedColumn ToMappedColumn(DalbeBexFieldMapping mapping)
        {
            return new MappedColumn(ToColumn(mapping.Obj1), ToColumn(mapping.Obj2), mapping.Include, null, false, true);
        }

        private static TableViewModel ToTable(ViewTableSuperClass table)
        {
            return table == null ? null : new TableViewModel(null, table.Owner, table.Name, table.FullyQualifiedName);
        }

        private static ColumnViewModel ToColumn(IField field)
        {
            return field == null ? null : new ColumnViewModel(field.SqlTypeInfo?.TypeName, field.Name);
        }
    }

    /// <summary>A fresh mappings service for each opening of the project window.</summary>
    public class SchemaMappingServiceFactory : IMappingServiceFactory
    {
        public IMappingsService GetMappingsService()
        {
            return new SchemaMappingsService();
        }
    }
}
