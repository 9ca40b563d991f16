/*
 * Edits the X and Y bounds of a BasePointGenerator through four numeric boxes. The host calls
 * ConfigureFieldAndTable, which records the table and field and then runs Initialize. Initialize
 * first sets each box's allowed range from the generator's valid limits, then loads the
 * generator's current bounds into the boxes. Every box change is written straight back to the
 * generator and reported through Modified with the recorded table and field, whether the user
 * typed it or the loading caused it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Generators.CLR
{
    public partial class GeometryGeneratorUI : UserControl, IGeneratorSimpleUI
    {
        /// <summary>
        /// The handlers write into this object as each box changes, and nothing is buffered in the
        /// control.
        /// </summary>
        private readonly BasePointGenerator m_BasePointGenerator;
        /// <summary>
        /// Table and field stay null until ConfigureFieldAndTable runs, so a Modified raised before
        /// then carries nulls.
        /// </summary>
        private SDGField m_SDGField;
        private SDGTable m_SDGTable;

        public GeometryGeneratorUI(BasePointGenerator generator)
        {
            m_BasePointGenerator = generator;
            InitializeComponent();
        }

        private void m_MinX_ValueChanged(object sender, EventArgs e)
        {
            m_BasePointGenerator.MinX = Convert.ToDouble(m_MinX.Value);
            Updated();
        }

        private void m_MaxX_ValueChanged(object sender, EventArgs e)
        {
            m_BasePointGenerator.MaxX = Convert.ToDouble(m_MaxX.Value);
            Updated();
        }

        private void m_MinY_ValueChanged(object sender, EventArgs e)
        {
            m_BasePointGenerator.MinY = Convert.ToDouble(m_MinY.Value);
            Updated();
        }

        private void m_MaxY_ValueChanged(object sender, EventArgs e)
        {
            m_BasePointGenerator.MaxY = Convert.ToDouble(m_MaxY.Value);
            Updated();
        }

        private void Updated()
        {
            // The event is raised only when a listener is attached. The args carry the recorded
            // table and field so the listener knows which column's generator changed.
            if (Modified != null)
            {
                Modified(this, new ModifiedGeneratorDataEventArgs(m_SDGTable, m_SDGField));
            }
        }

        #region IGeneratorSimpleUI Members
        public ModifiedGeneratorDataEventHandler Modified { get; set; }
        /// <summary>
        /// Until this runs, the boxes hold the NumericUpDown defaults and show nothing from the
        /// generator.
        /// </summary>
        public void ConfigureFieldAndTable(SDGTable table, SDGField field)
        {
            m_SDGTable = table;
            m_SDGField = field;

            Initialize();
        }
        #endregion

        /// <summary>
        /// Used to setup the UI from the Generator Values. Note: Setting the Value property triggers the
        /// ValueChanged event - so this method both setups the UI from the generator data AND feeds back
        /// int the events from those UI controls to the same generator - thus all properties are non-QA'ed
        /// against each other preventing requiring a trickled update back to the generator.
        /// </summary>
        private void Initialize()
        {
            // Double.MinValue and Double.MaxValue mark an unlimited side. They also lie outside
            // decimal's range, so Convert.ToDecimal would throw on them, and the box falls back to
            // the widest decimal bound instead. Both X boxes share the limit, e.g. MinValidX =
            // -180 keeps both min X and max X from going below -180.
            if(m_BasePointGenerator.MinValidX != Double.MinValue && m_BasePointGenerator.MinValidX != Double.MaxValue)
            {
                m_MinX.Minimum = Convert.ToDecimal(m_BasePointGenerator.MinValidX);
                m_MaxX.Minimum = Convert.ToDecimal(m_BasePointGenerator.MinValidX);
            }
            else
            {
                m_MinX.Minimum = Decimal.MinValue;
                m_MaxX.Minimum = Decimal.MinValue;
            }
            if (m_BasePointGenerator.MaxValidX != Double.MinValue && m_BasePointGenerator.MaxValidX != Double.MaxValue)
            {
                m_MinX.Maximum = Convert.ToDecimal(m_BasePointGenerator.MaxValidX);
                m_MaxX.Maximum = Convert.ToDecimal(m_BasePointGenerator.MaxValidX);
            }
            else
            {
                m_MinX.Maximum = Decimal.MaxValue;
                m_MaxX.Maximum = Decimal.MaxValue;
            }
            
            if (m_BasePointGenerator.MinValidY != Double.MinValue && m_BasePointGenerator.MinValidY != Double.MaxValue)
            {
                m_MinY.Minimum = Convert.ToDecimal(m_BasePointGenerator.MinValidY);
                m_MaxY.Minimum = Convert.ToDecimal(m_BasePointGenerator.MinValidY);
            }
            else
            {
                m_MinY.Minimum = Decimal.MinValue;
                m_MaxY.Minimum = Decimal.MinValue;
            }
            if (m_BasePointGenerator.MaxValidY != Double.MinValue && m_BasePointGenerator.MaxValidY != Double.MaxValue)
            {
                m_MinY.Maximum = Convert.ToDecimal(m_BasePointGenerator.MaxValidY);
                m_MaxY.Maximum = Convert.ToDecimal(m_BasePointGenerator.MaxValidY);
            }
            else
            {
                m_MinY.Maximum = Decimal.MaxValue;
                m_MaxY.Maximum = Decimal.MaxValue;
            }

            // The bounds are set first because assigning a Value outside Minimum..Maximum throws.
            // Each assignment that changes a box fires its ValueChanged handler, which writes the
            // value back to the generator and raises Modified. An unchanged value raises nothing.
            m_MinX.Value = Convert.ToDecimal(m_BasePointGenerator.MinX);
            m_MaxX.Value = Convert.ToDecimal(m_BasePointGenerator.MaxX);
            m_MinY.Value = Convert.ToDecimal(m_BasePointGenerator.MinY);
            m_MaxY.Value = Convert.ToDecimal(m_BasePointGenerator.MaxY);
        }
    }
}
