/*
 * Generates geometry points through the shared point base, which is told to label the axes x and
 * y, and exposes a grid-style editor. At construction it searches the table's indexes for a
 * spatial index that covers exactly this one column and uses the geometry auto-grid tesselation
 * scheme. It then copies that index's bounding box into the generation bounds. The editor control
 * is built on first request and cached in m_UI until either setter clears it.
 */
using System.ComponentModel;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLDataGenerator.Generators.CLR
{
    /// <summary>
    /// Generates a geometric point
    /// </summary>
    [Generator(typeof(object), "SQL Type", "geometry", "Generates geometry types", DefaultScore = 3)]
    [SupportSqlType("geometry")]
    public class GeometryGenerator : BasePointGenerator, IGeneratorUI, IGeneratorUIStyle
    {
        /// <summary>
        /// Cached editor control; null until UserControl is first read.
        /// </summary>
        protected System.Windows.Forms.UserControl m_UI;
        public GeometryGenerator(GeneratorParameters parameters) : base(parameters)
        {
            // Each qualifying index overwrites the bounds, so the last match in Table.Indexes
            // wins; with no match the bounds stay as the base constructor left them.
            foreach (var index in parameters.Table.Indexes)
            {
                // The Spatial, single-field and same-name checks short-circuit, so the
                // SpatialIndex casts are only reached for a spatial index on this column.
                if (index.Spatial &&
                    index.Fields.Count == 1 &&
                    index.Fields[0].Name == parameters.Field.Name
                    &&
                    ((SpatialIndex) index).TesselationScheme ==
                    TesselationScheme.GeometryAutoGrid)
                {
                    var gridIndex = ((SpatialIndex) index);
                    m_MinX = gridIndex.BoundingBoxXMin;
                    m_MaxX = gridIndex.BoundingBoxXMax;
                    m_MinY = gridIndex.BoundingBoxYMin;
                    m_MaxY = gridIndex.BoundingBoxYMax;
                }
            }
        }

        internal override string NameOfXCoordinate
        {
            get
            {
                return "x";
            }
        }

        internal override string NameOfYCoordinate
        {
            get
            {
                return "y";
            }
        }

        #region IGeneratorUIStyle Members

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UIGeneratorStyle UIGeneratorStyle
        {
            get { return UIGeneratorStyle.ComplexGrid; }
        }

        #endregion

        #region IGeneratorUI Members

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Windows.Forms.UserControl UserControl
        {
            get
            {
                if (m_UI == null)
                    m_UI = new GeometryGeneratorUI(this);

                return m_UI;
            }
            // Any assigned value is ignored; the cache is cleared so the next get creates a new
            // GeometryGeneratorUI.
            set
            {
                m_UI = null;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IGeneratorSimpleUI IGeneratorSimpleUI
        {
            get
            {
                // Null when the control does not implement IGeneratorSimpleUI.
                return UserControl as IGeneratorSimpleUI;
            }
            set
            {
                m_UI = null;
            }
        }

        #endregion
    }

}
