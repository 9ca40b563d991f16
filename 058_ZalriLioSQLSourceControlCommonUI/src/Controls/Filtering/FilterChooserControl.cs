using System;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.Filters;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Filtering
{
    internal sealed class FilterTypeEventArgs : EventArgs
    {
        internal FilterTypeEventArgs(IFilterType filterType)
        {
            FilterType = filterType;
        }

        internal IFilterType FilterType { get; }
    }

    /// <summary>
    /// The filter types of a filter set, one panel each: whether the type is included, its rule
    /// as text and a delete icon (written from the callers).
    /// </summary>
    internal sealed class FilterChooserControl : UserControl
    {
        private readonly ControlledScrollTableLayoutPanel m_Panels = new ControlledScrollTableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RemoveHorizontalScrolling = true };
        private IDifferenceFilterSet m_DifferenceFilterSet;
        private ControlPanelTableLayoutPanel m_SelectedPanel;

        internal event EventHandler<FilterTypeEventArgs> OnFilterTypeChosen;
        internal event EventHandler<FilterTypeEventArgs> OnFilterRuleDeleted;

        public FilterChooserControl()
        {
            Controls.Add(m_Panels);
        }

        internal void LoadFilter(IDifferenceFilterSet differenceFilterSet)
        {
            m_DifferenceFilterSet = differenceFilterSet;
            m_Panels.Controls.Clear();
            foreach (var filterType in differenceFilterSet.FilterTypes)
            {
                var checkBox = new CheckBox { AutoSize = true, Checked = differenceFilterSet.IsIncluded(filterType) };
                checkBox.CheckedChanged += (_, __) => m_DifferenceFilterSet.SetIncluded(filterType, checkBox.Checked);
                var typeLabel = new FilterTypeLabel { Text = filterType.Name, Dock = DockStyle.Fill, Cursor = Cursors.Hand };
                typeLabel.Click += (_, __) => DisplayObjectType = filterType;
                var deleteBox = new DeleteFilterPictureBox(filterType);
                deleteBox.Click += (_, __) => OnFilterRuleDeleted?.Invoke(this, new FilterTypeEventArgs(filterType));
                m_Panels.Controls.Add(new ControlPanelTableLayoutPanel(filterType, checkBox, typeLabel, new FilterContentsLabel { Dock = DockStyle.Fill }, deleteBox));
            }
            Rebuild();
            m_Panels.ForceLayout();
        }

        /// <summary>
        /// A type the filter set does not hold leaves the choice as it is.
        /// </summary>
        internal IFilterType DisplayObjectType
        {
            set
            {
                var panel = m_Panels.Controls.OfType<ControlPanelTableLayoutPanel>().FirstOrDefault(p => Equals(p.FilterType, value));
                if (panel == null)
                    return;
                m_SelectedPanel?.DeselectPanel();
                m_SelectedPanel = panel;
                panel.SelectPanel();
                OnFilterTypeChosen?.Invoke(this, new FilterTypeEventArgs(panel.FilterType));
            }
        }

        /// <summary>
        /// Shows each type's rule as it now stands in the filter set.
        /// </summary>
        internal void Rebuild()
        {
            foreach (var panel in m_Panels.Controls.OfType<ControlPanelTableLayoutPanel>())
            {
                var rule = m_DifferenceFilterSet.GetRule(panel.FilterType);
                if (rule == null)
                    panel.SetFilterContentsLabelVisible(false);
                else
                    panel.SetReadableRule(ReadableRule(rule));
            }
        }

        private static string ReadableRule(OrFilterSet rule)
        {
            var groups = rule.SubFilters.OfType<AndFilterSet>().Select(and =>
                string.Join(" " + UiStrings.RuleBuilderControlAndClauseRowText + " ",
                            and.SubFilters.OfType<Filter>().Select(f => f.ObjectProperty + " " + f.OperatorType + " '" + f.OperatorExpression + "'")));
            return (rule.IsInclusionFilter ? UiStrings.RuleBuilderControlIncludeComboIncludeIf : UiStrings.RuleBuildControlIncludeComboExcludeIf) + " "
                   + string.Join(" " + UiStrings.RuleBuildControlOrClauseRowText + " ", groups);
        }
    }
}
