/*
 * Supplies longitude and latitude bounds to the shared point-generation base and exposes a
 * grid-style editor for them. The constructor sets the generation bounds (m_MinX to m_MaxX, m_MinY
 * to m_MaxY) to the same limits that the MinValidX, MaxValidX, MinValidY and MaxValidY overrides
 * report, so a new generator starts out covering the whole valid range. The editor control is
 * created on first request and cached in m_UI until either setter clears it.
 */
using System.ComponentModel;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;

namespace ZalriLio.SQLDataGenerator.Generators.CLR
{
    /// <summary>
    /// Generates a geographical point
    /// </summary>
    [Generator(typeof(object), "SQL Type", "geography", "Generates geographic coordinates", DefaultScore = 3)]
    [SupportSqlType("geography")]
    public class GeographyGenerator : BasePointGenerator, IGeneratorUI, IGeneratorUIStyle
    {
        /// <summary>
        /// Cached editor control; null until UserControl is first read, and set back to null by
        /// either setter.
        /// </summary>
        protected System.Windows.Forms.UserControl m_UI;
        public GeographyGenerator(GeneratorParameters parameters) : base(parameters)
        {
            // Start with bounds equal to the valid limits reported below; latitude spans -90 to
            // 90.
            m_MinX = -15069;
            m_MaxX = 15069;
            m_MinY = -90;
            m_MaxY = 90;
        }

        /// <summary>
        /// Tells the base class that its X axis is longitude and its Y axis is latitude.
        /// </summary>
        internal override string NameOfXCoordinate
        {
            get
            {
                return "longitude";
            }
        }

        internal override string NameOfYCoordinate
        {
            get
            {
                return "latitude";
            }
        }

        internal override double MinValidX
        {
            get
            {
                return -15069;
            }
        }

        internal override double MaxValidX
        {
            get
            {
                return 15069;
            }
        }

        internal override double MinValidY
        {
            get
            {
                return -90;
            }
        }

        internal override double MaxValidY
        {
            get
            {
                return 90;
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
                    m_UI = new GeographyGeneratorUI(this);

                return m_UI;
            }
            // Any assigned value, including a control, is ignored: the cache is only dropped, so
            // the next get builds a new GeographyGeneratorUI bound to this generator.
            set
            {
                m_UI = null;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IGeneratorSimpleUI IGeneratorSimpleUI
        {
            // Reading this also creates the control if needed; the result is null when the control
            // does not implement IGeneratorSimpleUI.
            get
            {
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
