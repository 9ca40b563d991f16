using System;
using System.Windows.Forms;
using ZalriLio.SQLDataGenerator.Engine;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.UI.Controls;

namespace ZalriLio.SQLDataGenerator.UI.Forms.TableDetails
{
    /// <summary>
    /// The selected table's details: how many rows it gets (RowGeneration, which writes into the
    /// table and reports back through DataModified) and a preview of the rows its generators make.
    /// </summary>
    public class TableDetail : UserControl
    {
        private readonly Label m_TableName;
        private readonly RowGeneration m_RowGeneration;
        private readonly Button m_Preview;
        private readonly DataGridView m_PreviewGrid;
        private SDGTable m_SDGTable;
        private SDGField m_SDGField;

        public TableDetail()
        {
            m_PreviewGrid = new DataGridView
            {
                Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells
            };
            m_Preview = new Button { Text = "&Preview", Dock = DockStyle.Top };
            m_Preview.Click += (sender, e) => ShowPreview(true);
            m_RowGeneration = new RowGeneration { Dock = DockStyle.Top };
            m_RowGeneration.SetParent(this);
            m_TableName = new Label { Dock = DockStyle.Top, Height = 20, Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold) };
            Controls.Add(m_PreviewGrid);
            Controls.Add(m_Preview);
            Controls.Add(m_RowGeneration);
            Controls.Add(m_TableName);
        }

        /// <summary>A change the user made to the table (its row count) or to the preview.</summary>
        public ModifiedGeneratorDataEventHandler Modified { get; set; }

        /// <summary>The table's preview was generated and is shown.</summary>
        public event PreviewDataEventHandler PreviewData;

        public void ConfigureFieldAndTable(SDGTable table, SDGField field)
        {
            m_SDGTable = table;
            m_SDGField = field;
            m_TableName.Text = table?.FullyQualifiedName;
            m_RowGeneration.ConfigureFieldAndTable(table, field);
            ShowPreview(false);
        }

        /// <summary>
        /// Called by RowGeneration after it wrote the table's population details.
        /// </summary>
        public void DataModified(bool mappingChanged, bool updatePreviewTable)
        {
            Modified?.Invoke(this, new ModifiedGeneratorDataEventArgs(m_SDGTable, m_SDGField, mappingChanged, updatePreviewTable));
            if (updatePreviewTable && m_SDGTable?.PreviewTable != null)
            {
                ShowPreview(true);
            }
        }

        /// <summary>
        /// Shows the table's preview: the one already made, or a new one when regenerate is set.
        /// </summary>
        private void ShowPreview(bool regenerate)
        {
            m_PreviewGrid.Columns.Clear();
            PreviewTable previewTable = m_SDGTable == null || Controller.Engine == null
                ? null
                : regenerate ? Controller.Engine.GetPreviewTable(m_SDGTable, ApplicationOptions.Options.PreviewNumberOfRows, true) : m_SDGTable.PreviewTable;
            if (previewTable == null)
            {
                return;
            }
            foreach (SDGField field in m_SDGTable.SDGFields)
            {
                m_PreviewGrid.Columns.Add(field.Name, field.DisplayName);
            }
            foreach (object[] row in previewTable.Rows)
            {
                m_PreviewGrid.Rows.Add(Array.ConvertAll(row, value => value is DBNull || value == null ? "NULL" : value));
            }
            PreviewData?.Invoke(this, new PreviewDataEventArgs(m_SDGTable, previewTable));
        }
    }
}
