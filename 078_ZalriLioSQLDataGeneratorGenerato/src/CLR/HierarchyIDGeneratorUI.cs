/*
 * Edits a HierarchyIDGenerator's depth and range limits through four integer boxes. The
 * constructor opens every box to the full Int32 range. ConfigureFieldAndTable records the table
 * and field and loads the generator's four values into the boxes. Each box change is converted to
 * int, stored on the generator and announced through Modified with the recorded table and field.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Generators.CLR
{
    public partial class HierarchyIDGeneratorUI : UserControl, IGeneratorSimpleUI
    {
        private readonly HierarchyIDGenerator m_HierarchyIDGenerator;
        private SDGField m_SDGField;
        private SDGTable m_SDGTable;


        public HierarchyIDGeneratorUI(HierarchyIDGenerator hierarchyIDGenerator)
        {
            m_HierarchyIDGenerator = hierarchyIDGenerator;
            InitializeComponent();

            // This replaces the designer's limits, such as the 0 minimum and MinRange's maximum of
            // 2147483646, with the full Int32 span. That span also keeps Convert.ToInt32 in the
            // handlers from overflowing.
            m_MinDepth.Minimum = Convert.ToDecimal(Int32.MinValue);
            m_MaxDepth.Minimum = Convert.ToDecimal(Int32.MinValue);
            m_MinRange.Minimum = Convert.ToDecimal(Int32.MinValue);
            m_MaxRange.Minimum = Convert.ToDecimal(Int32.MinValue);
            m_MinDepth.Maximum = Convert.ToDecimal(Int32.MaxValue);
            m_MaxDepth.Maximum = Convert.ToDecimal(Int32.MaxValue);
            m_MinRange.Maximum = Convert.ToDecimal(Int32.MaxValue);
            m_MaxRange.Maximum = Convert.ToDecimal(Int32.MaxValue);
        }

        #region IGeneratorSimpleUI Members
        public ModifiedGeneratorDataEventHandler Modified { get; set; }
        public void ConfigureFieldAndTable(SDGTable table, SDGField field)
        {
            m_SDGTable = table;
            m_SDGField = field;

            Initialize();
        }
        #endregion

        private void Initialize()
        {
            // Each assignment that changes a box fires its ValueChanged handler, so loading also
            // writes the same value back to the generator and raises Modified.
            m_MinDepth.Value = Convert.ToDecimal(m_HierarchyIDGenerator.MinDepth);
            m_MaxDepth.Value = Convert.ToDecimal(m_HierarchyIDGenerator.MaxDepth);
            m_MinRange.Value = Convert.ToDecimal(m_HierarchyIDGenerator.MinRange);
            m_MaxRange.Value = Convert.ToDecimal(m_HierarchyIDGenerator.MaxRange);
        }

        private void m_MinDepth_ValueChanged(object sender, EventArgs e)
        {
            // Convert.ToInt32 rounds the decimal to the nearest integer with ties to even, e.g.
            // 2.5 becomes 2.
            m_HierarchyIDGenerator.MinDepth = Convert.ToInt32(m_MinDepth.Value);
            Updated();
        }

        private void m_MaxDepth_ValueChanged(object sender, EventArgs e)
        {
            m_HierarchyIDGenerator.MaxDepth = Convert.ToInt32(m_MaxDepth.Value);
            Updated();
        }

        private void m_MinRange_ValueChanged(object sender, EventArgs e)
        {
            m_HierarchyIDGenerator.MinRange = Convert.ToInt32(m_MinRange.Value);
            Updated();
        }

        private void m_MaxRange_ValueChanged(object sender, EventArgs e)
        {
            m_HierarchyIDGenerator.MaxRange = Convert.ToInt32(m_MaxRange.Value);
            Updated();
        }

        private void Updated()
        {
            if (Modified != null)
            {
                Modified(this, new ModifiedGeneratorDataEventArgs(m_SDGTable, m_SDGField));
            }
        }
    }
}
