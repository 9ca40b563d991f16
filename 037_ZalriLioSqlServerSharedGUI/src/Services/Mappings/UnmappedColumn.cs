/*
 * Holds a column present on one side only, with the other side null.
 */
namespace ZalriLio.SqlServer.SharedGUI.Services.Mappings
{
    public class UnmappedColumn : IUnmappedObject<ColumnViewModel>, IHasSourceTarget
    {
        public UnmappedColumn(ColumnViewModel source, ColumnViewModel target)
        {
            Source = source;
            Target = target;
        }

        /// <summary>
        /// Each sort key falls back to the present side, so a source-only column named Age sorts as
        /// Age under both headings. When both sides are null, the key is null.
        /// </summary>
        public string SourceTypeNameSort => Source?.TypeName ?? Target?.TypeName;
        public string SourceNameSort => Source?.Name ?? Target?.Name;
        public string TargetTypeNameSort => Target?.TypeName ?? Source?.TypeName;
        public string TargetNameSort => Target?.Name ?? Source?.Name;
        
        public ColumnViewModel Source { get; }
        public ColumnViewModel Target { get; }
        
        public bool HasSource => Source != null;
        public bool HasTarget => Target != null;
    }
}
