/*
 * Holds a table found on only one side, with null for the missing side, and provides owner and
 * name sort keys for both columns.
 */
namespace ZalriLio.SqlServer.SharedGUI.Services.Mappings
{
    public class UnmappedTable : IUnmappedObject<TableViewModel>, IHasSourceTarget
    {
        public UnmappedTable(TableViewModel source, TableViewModel target)
        {
            Source = source;
            Target = target;
        }

        /// <summary>
        /// Each key falls back to the other side, so a source-only table in schema dbo still sorts
        /// by dbo under the target heading.
        /// </summary>
        public string SourceOwnerSort => Source?.Owner ?? Target?.Owner;
        public string SourceNameSort => Source?.Name ?? Target?.Name;
        public string TargetOwnerSort => Target?.Owner ?? Source?.Owner;
        public string TargetNameSort => Target?.Name ?? Source?.Name;

        public TableViewModel Source { get; }
        public TableViewModel Target { get; }

        public bool HasSource => Source != null;
        public bool HasTarget => Target != null;
    }
}
