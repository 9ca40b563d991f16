/*
 * Lays out one filter row in a three-column grid: an object checkbox, a filter-type label spanning
 * the top, and the readable rule text with a delete icon beside it on the second row. A private
 * selected flag is set and cleared by the select and deselect methods. Whenever label visibility
 * changes, the delete icon is shown again only if that flag is set, so it stays in step with
 * selection.
 */
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Filtering
{
    /// <summary>
    /// A table layout panel with the contents a filter control needs
    /// </summary>
    internal sealed class ControlPanelTableLayoutPanel : TableLayoutPanel
    {
        private readonly FilterTypeLabel m_FilterTypeLabel;
        private readonly FilterContentsLabel m_FilterContentsLabel;
        private readonly DeleteFilterPictureBox m_DeleteFilterPictureBox;
        private readonly CheckBox m_ObjectCheckBox;
        private readonly IFilterType m_FilterType;
        /// <summary>
        /// Set only by SelectPanel and DeselectPanel, and read when rule-text visibility changes to
        /// decide whether the delete icon shows.
        /// </summary>
        private bool m_Selected;

        internal ControlPanelTableLayoutPanel(IFilterType filterType, CheckBox objectCheckBox, FilterTypeLabel filterTypeLabel, FilterContentsLabel filterContentsLabel, DeleteFilterPictureBox deleteFilterPictureBox)
        {
            m_FilterType = filterType;
            m_ObjectCheckBox = objectCheckBox;
            m_FilterTypeLabel = filterTypeLabel;
            m_FilterContentsLabel = filterContentsLabel;
            m_DeleteFilterPictureBox = deleteFilterPictureBox;

            ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            // The last column is exactly as wide as the delete icon's image. This reads the
            // property backed by the field assigned above, so these styles must stay after the
            // constructor's field assignments.
            ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, DeleteFilterPictureBox.Image.Width));
            // Two fixed 21-pixel rows hold the type line and the rule line; the third row takes
            // any remaining height.
            RowStyles.Add(new RowStyle(SizeType.Absolute, 21));
            RowStyles.Add(new RowStyle(SizeType.Absolute, 21));
            RowStyles.Add(new RowStyle(SizeType.Percent, 100));

            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Location = new System.Drawing.Point(0, 0);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.TabIndex = 0;
            this.Name = "HighlightBackground";
            this.AutoSize = true;

            Controls.Add(objectCheckBox, 0, 0);
            Controls.Add(filterTypeLabel, 1, 0);
            // Spanning columns 1 and 2 lets the type label use the space above the delete icon's
            // column.
            SetColumnSpan(filterTypeLabel, 2);
            Controls.Add(filterContentsLabel, 1, 1);
            SetColumnSpan(filterContentsLabel, 1);
            Controls.Add(deleteFilterPictureBox, 2, 1);
        }

        private DeleteFilterPictureBox DeleteFilterPictureBox
        {
            get { return m_DeleteFilterPictureBox; }
        }

        internal CheckBox ObjectCheckBox
        {
            get { return m_ObjectCheckBox; }
        }

        /// <summary>
        /// Shows or hides the rule text; the delete icon follows the panel's selection.
        /// </summary>
        internal void SetFilterContentsLabelVisible(bool visible)
        {
            m_FilterContentsLabel.Visible = visible;
            // Uses the selection flag rather than the argument, so hiding the rule text on a
            // selected panel still leaves the delete icon visible.
            DeleteFilterPictureBox.Visible = m_Selected;
        }

        internal void SetReadableRule(string readableRule)
        {
            m_FilterContentsLabel.Text = readableRule;
            // Setting rule text always shows the rule text; the delete icon follows selection.
            SetFilterContentsLabelVisible(true);
        }

        internal IFilterType FilterType { get { return m_FilterType; } }

        internal void DeselectPanel()
        {
            // Clearing the flag keeps later visibility updates from bringing the delete icon back.
            m_Selected = false;
            DeleteFilterPictureBox.Visible = false;
            m_FilterTypeLabel.BackColor = Color.Transparent;
        }

        internal void SelectPanel()
        {
            Focus();
            m_FilterTypeLabel.BackColor = UIColors.HighlightColor;
            m_Selected = true;
            DeleteFilterPictureBox.Visible = true;
        }
    }
}
