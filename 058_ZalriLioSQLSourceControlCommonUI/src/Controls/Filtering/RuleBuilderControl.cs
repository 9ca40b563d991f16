using System;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.SocEngine.Filtering;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Filtering
{
    /// <summary>
    /// The rule of the chosen filter type: the include/exclude header above the condition grid
    /// (written from the callers).
    /// </summary>
    internal sealed class RuleBuilderControl : UserControl
    {
        private readonly CustomDataGridView m_HeaderGrid;
        private readonly CustomDataGridView m_RuleGrid;
        private RuleBuilder m_RuleBuilder;
        private IFilterType m_DisplayObjectType;

        internal event EventHandler FilterUpdated;

        public RuleBuilderControl()
        {
            m_RuleGrid = new CustomDataGridView { Dock = DockStyle.Fill };
            m_HeaderGrid = new CustomDataGridView { Dock = DockStyle.Top, OnlyHeaderRow = true };
            m_HeaderGrid.Height = m_HeaderGrid.Rows[0].Height;
            SuspendLayout();
            // Wider than a new grid, so that docking first widens its columns.
            Size = new System.Drawing.Size(600, 400);
            Controls.Add(m_RuleGrid);
            Controls.Add(m_HeaderGrid);
            ResumeLayout(false);
            // Nothing to edit until a filter type is chosen.
            Enabled = false;

            m_RuleGrid.ContentsChanged += (_, __) => SaveFilterFromGrid();
            m_HeaderGrid.ContentsChanged += (_, __) => SaveFilterFromGrid();
        }

        internal void Initialize(RuleBuilder ruleBuilder)
        {
            m_RuleBuilder = ruleBuilder;
        }

        /// <summary>
        /// The rule being edited is saved before the grid shows the other type's rule.
        /// </summary>
        internal IFilterType DisplayObjectType
        {
            set
            {
                SaveFilterFromGrid();
                m_DisplayObjectType = value;
                Enabled = value != null;
                ShowRule();
            }
        }

        internal void RuleDeleted(IFilterType filterType)
        {
            m_RuleBuilder.SaveRule(filterType, null);
            if (Equals(filterType, m_DisplayObjectType))
                ShowRule();
            FilterUpdated?.Invoke(this, EventArgs.Empty);
        }

        internal void SaveFilterFromGrid()
        {
            if (m_DisplayObjectType == null)
                return;
            m_RuleBuilder.SaveRule(m_DisplayObjectType, m_RuleGrid.GetRuleBuilderContents(m_HeaderGrid.IncludeIf));
            FilterUpdated?.Invoke(this, EventArgs.Empty);
        }

        private void ShowRule()
        {
            var rule = m_DisplayObjectType == null ? null : m_RuleBuilder.GetRule(m_DisplayObjectType);
            if (rule == null)
            {
                m_HeaderGrid.IncludeIf = false;
                m_RuleGrid.ClearGrid();
            }
            else
            {
                m_HeaderGrid.IncludeIf = rule.IsInclusionFilter;
                m_RuleGrid.RepopulateGrid(rule, m_DisplayObjectType.IsSchemaType);
            }
        }
    }
}
