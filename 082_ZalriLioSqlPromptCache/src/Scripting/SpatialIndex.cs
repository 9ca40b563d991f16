/*
 * Scripts a spatial index as SPATIAL INDEX [name] ON table, then its columns, then a WITH (...)
 * list, then the file group clause. GetSQL builds the options in a separate builder where each
 * entry ends with ", ". It trims the final separator and wraps the list in parentheses. Callers
 * that set no grid or cell values get the constructor defaults.
 */
using System.Globalization;
using System.Text;
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SqlPrompt.Cache.Scripting
{
    internal sealed class SpatialIndex : Index
    {
        public SpatialIndexType SpatialIndexType { get; set; }
        public TesselationScheme TesselationScheme { get; set; }
        public double BoundingBoxXMin { get; set; }
        public double BoundingBoxXMax { get; set; }
        public double BoundingBoxYMin { get; set; }
        public double BoundingBoxYMax { get; set; }
        public GridDensity Level1Grid { get; set; }
        public GridDensity Level2Grid { get; set; }
        public GridDensity Level3Grid { get; set; }
        public GridDensity Level4Grid { get; set; }
        public short CellsPerObject { get; set; }

        internal SpatialIndex(ViewTable parent, string name) : base(parent, name)
        {
            // Defaults are MEDIUM on all four grid levels and 16 cells per object; these apply
            // until a caller assigns other values.
            Level1Grid = Level2Grid = Level3Grid = Level4Grid = GridDensity.MEDIUM;
            CellsPerObject = 16;
        }

        internal override string GetSQL()
        {
            var sql = new StringBuilder();

            sql.Append("SPATIAL INDEX [");
            sql.Append(Name.Replace("]", "]]"));
            sql.Append("] ON ");
            sql.Append(Parent.FullyQualifiedName);

            SqlAddFields(sql);

            // build an options string since we only need the " WITH ()" if there are options
            var indexOptions = new StringBuilder();
            // Only geometry indexes get a BOUNDING_BOX. The order written is XMin, YMin, XMax,
            // YMax, e.g. BOUNDING_BOX = (0, 0, 100, 50).
            if (SpatialIndexType == SpatialIndexType.Geometry)
            {
                indexOptions.Append("BOUNDING_BOX = (");
                // Invariant culture keeps '.' as the decimal mark, so 0.5 never becomes 0,5 and
                // splits into two list items.
                indexOptions.Append(BoundingBoxXMin.ToString(CultureInfo.InvariantCulture));
                indexOptions.Append(", ");
                indexOptions.Append(BoundingBoxYMin.ToString(CultureInfo.InvariantCulture));
                indexOptions.Append(", ");
                indexOptions.Append(BoundingBoxXMax.ToString(CultureInfo.InvariantCulture));
                indexOptions.Append(", ");
                indexOptions.Append(BoundingBoxYMax.ToString(CultureInfo.InvariantCulture));
                indexOptions.Append("), ");
            }
            indexOptions.Append("GRIDS = (");
            // Enum ToString writes the member name, e.g. MEDIUM, so the GridDensity member names
            // are what appear in the script.
            indexOptions.Append(Level1Grid.ToString());
            indexOptions.Append(", ");
            indexOptions.Append(Level2Grid.ToString());
            indexOptions.Append(", ");
            indexOptions.Append(Level3Grid.ToString());
            indexOptions.Append(", ");
            indexOptions.Append(Level4Grid.ToString());
            indexOptions.Append("), ");
            indexOptions.Append("CELLS_PER_OBJECT = ");
            indexOptions.Append(CellsPerObject);
            indexOptions.Append(", ");

            SqlAddIndexOptions(indexOptions);

            // GRIDS and CELLS_PER_OBJECT are always appended, so this branch always runs.
            // Parentheses are used regardless of server version, unlike in RelationalIndex.
            if (indexOptions.Length > 0)
            {
                sql.Append(" WITH (");

                // take out the last 2 characters (", ")
                if (indexOptions.Length > 1)
                {
                    // Drops the final ", ", so "... CELLS_PER_OBJECT = 16, " ends as
                    // "CELLS_PER_OBJECT = 16".
                    indexOptions.Length -= 2;
                }

                sql.Append(indexOptions.ToString());
                sql.Append(")");
            }

            // The file group clause comes after the closing parenthesis of the WITH list.
            SqlAddFileGroup(sql);

            return sql.ToString();
        }
    }
}
