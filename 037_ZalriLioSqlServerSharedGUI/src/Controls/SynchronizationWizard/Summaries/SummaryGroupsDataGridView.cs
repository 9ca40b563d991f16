/*
 * A grid that lists a summary. The first row is a plain text cell with the all-groups label, and
 * each later row holds one group cell. Setting Summary fills the rows and shows every group in the
 * details view model. Selecting a group row narrows the details to that group, and selecting the
 * first row restores all groups. The view model must be assigned before Summary is set or the
 * selection changes.
 */
using System.Windows.Forms;
using ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.Summaries.ViewModels;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.Summaries
{
    internal sealed class SummaryGroupsDataGridView : DataGridView
    {
        private Summary m_Summary;
        private SummaryDetailsViewModel m_SummaryDetailsViewModel;

        public Summary Summary
        {
            get { return m_Summary; }
            set
            {
                m_Summary = value;

                if (m_Summary != null)
                {
                    Populate();
                    m_SummaryDetailsViewModel.SummaryGroups = m_Summary;
                }
            }
        }

        public SummaryDetailsViewModel SummaryDetailsViewModel
        {
            set { m_SummaryDetailsViewModel = value; }
        }

        protected override void OnSelectionChanged(System.EventArgs e)
        {
            base.OnSelectionChanged(e);
            if (SelectedCells.Count > 0)
            {
                // The first row's text cell holds a string, so the as-cast yields null and all
                // groups are shown.
                var group = SelectedCells[0].Value as SummaryGroup;
                if (group != null)
                    m_SummaryDetailsViewModel.SummaryGroups = new[] { group };
                else
                    m_SummaryDetailsViewModel.SummaryGroups = m_Summary;
            }
        }

        private void Populate()
        {
            // Layout is suspended while all rows are cleared and rebuilt.
            SuspendLayout();
            Rows.Clear();

            var summaryRow = new DataGridViewRow();
            summaryRow.Cells.Add(new DataGridViewTextBoxCell {Value = m_Summary.AllGroupsText});
            Rows.Add(summaryRow);

            // Group rows are built in an array and added in one call after the summary row, so
            // group i sits at grid row i+1.
            var rows = new DataGridViewRow[m_Summary.Count];
            for (var i = 0; i < m_Summary.Count; i++)
            {
                var row = new DataGridViewRow();
                row.Cells.Add(new SummaryDataGridViewGroupCell(m_Summary[i]));

                rows[i] = row;
            }
            Rows.AddRange(rows);
            ResumeLayout();
        }
    }
}
