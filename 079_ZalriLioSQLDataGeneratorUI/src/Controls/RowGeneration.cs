/*
 * A Windows Forms control that lets the user choose how a table's row count is set: a fixed
 * number, a percentage of another table, a generation time, or, for mapped tables, the same count
 * as the mapped data. ConfigureFieldAndTable copies the table's current population settings into
 * the fields and fills both combo boxes while m_Configuring blocks any write-back. Choosing a
 * population type shows the matching editors and pushes the cached values into the table's
 * PopulationDetails through UpdateTable. Later edits update the cached fields, call UpdateTable
 * again and notify the parent TableDetail. Both combo boxes draw their own items.
 */
using System;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Shared.Controls.InteractiveHelp;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.UI.Forms.TableDetails;
using ZalriLio.SQLDataGenerator.UI.Properties;
using Decimal=System.Decimal;

namespace ZalriLio.SQLDataGenerator.UI.Controls
{
    public class RowGeneration : UserControl
    {
        /// <summary>
        /// While true, UpdateTable and the edit handlers do nothing, so values loaded into the
        /// editors are not written back to the table.
        /// </summary>
        private bool m_Configuring;
        /// <summary>
        /// Decides how ChangedEdit reads the shared numeric editor and which Populate overload
        /// UpdateTable calls.
        /// </summary>
        private PopulationType m_CurrentPopulationType;
        private TableDetail m_Parent;
        /// <summary>
        /// Stored as a fraction, not a percentage: 1.0 means the same row count as the reference
        /// table.
        /// </summary>
        private double m_Proportion;
        private SDGTableReference m_ProportionTable;
        private long m_RowCount;
        private SDGField m_SDGField;
        private SDGTable m_SDGTable;
        private TimeSpan m_TimeToPopulate;

        private IContainer components;
        private MaskedTextBox maskedTextBox1;
        private ComboBox comboBox1;
        private Label lblParameterOfGeneration;
        private ComboBox comboBox2;
        private Label lblTable;
        private Label lblPercentage;
        private InteractiveHelpAnchor interactiveHelpAnchor1;
        private NumericUpDown m_PercentageValue;
        private Label m_Label;
        private DateTimePicker m_GenerationTime;
        private ToolTip toolTip1;

        public RowGeneration()
        {
            InitializeComponent();
            interactiveHelpAnchor1.HelpText = Resources.SDG_IH_RowsPerCent;
        }

        /// <summary>
        /// Without a parent, UpdateTable still writes to the table but sends no DataModified
        /// notice.
        /// </summary>
        public void SetParent(TableDetail details)
        {
            m_Parent = details;
        }

        /// <summary>
        /// Do a full reconfiguration based on the given field and table
        /// </summary>
        public void ConfigureFieldAndTable(SDGTable table, SDGField field)
        {
            // Dont update the table when we're configuring from outside 
            m_Configuring = true;

            // These fields and the selected type must be set before UpdateTable can run, because
            // UpdateTable dereferences m_SDGTable.
            m_SDGField = field;
            m_SDGTable = table;

            if (m_SDGTable != null)
            {
                m_RowCount = m_SDGTable.PopulationDetails.RowCount;
                m_Proportion = m_SDGTable.PopulationDetails.Proportion;
                m_ProportionTable = m_SDGTable.PopulationDetails.ProportionTable;
                m_TimeToPopulate = m_SDGTable.PopulationDetails.TimeToPopulate;

                comboBox1.Items.Clear();
                comboBox1.Items.Add(PopulationType.RowCount);
                comboBox1.Items.Add(PopulationType.Proportion);
                comboBox1.Items.Add(PopulationType.Time);
                
                if (table.SDGTableType == SDGTableType.Mapped) //can only set 'same as' population type on tables
                {
                    comboBox1.Items.Add(PopulationType.MappedTableCount);
                }

                comboBox2.Items.Clear();

                // The table itself is left out of the list so it cannot be chosen as its own
                // proportion reference.
                foreach(SDGTable tableAdd in table.SDGProject.SDGTables)
                {
                    if(tableAdd != table)
                    {
                        // The stored reference object is added instead of a new one, so that
                        // setting SelectedItem below finds it in the list.
                        if(m_ProportionTable != null && tableAdd.FullyQualifiedName == m_ProportionTable.FullyQualifiedName)
                        {
                            comboBox2.Items.Add(m_ProportionTable);
                        }
                        else
                        {
                            comboBox2.Items.Add(new SDGTableReference(tableAdd));
                        }
                    }
                }
                
                // This raises SelectedValueChanged, so OnSelectedValueChanged lays out the
                // editors. The flag is still set, so nothing is written to the table.
                comboBox1.SelectedItem = m_SDGTable.PopulationDetails.PopulationType;
                comboBox2.SelectedItem = m_ProportionTable;
            }
            
            m_Configuring = false;
        }

        /// <summary>
        /// Runs when the population type changes, whether the user chose it or
        /// ConfigureFieldAndTable set it. It records the type and switches the visible editors.
        /// </summary>
        private void OnSelectedValueChanged(object sender, EventArgs e)
        {
            PopulationType newPopType = (PopulationType)comboBox1.SelectedItem;
            m_CurrentPopulationType = newPopType;
            switch (newPopType)
            {
                case PopulationType.RowCount:
                    ConfigureForRowCount();
                    break;
                case PopulationType.Proportion:
                    ConfigureForProportion();
                    break;
                case PopulationType.MappedTableCount:
                    ConfigureForMappedTable();
                    break;
                case PopulationType.Time:
                    ConfigureForTime();
                    break;
                default:
                    break;
            }
            
            UpdateTable(false);
        }

        /// <summary>
        /// Writes the cached value for the current type into PopulationDetails and tells the parent
        /// that data changed. updatePreviewTable is passed on so the parent can also refresh its
        /// preview.
        /// </summary>
        private void UpdateTable(bool updatePreviewTable = false)
        {
            if (!m_Configuring)
            {
                switch (m_CurrentPopulationType)
                {
                    case PopulationType.RowCount:
                        m_SDGTable.PopulationDetails.Populate(m_RowCount);
                        break;
                    case PopulationType.Proportion:
                        m_SDGTable.PopulationDetails.Populate(m_ProportionTable, m_Proportion);
                        break;
                    case PopulationType.MappedTableCount:
                        m_SDGTable.PopulationDetails.Populate();
                        break;
                    case PopulationType.Time:
                        m_SDGTable.PopulationDetails.Populate(m_TimeToPopulate);
                        break;
                    default:
                        break;
                }

                if (m_Parent != null)
                {
                    m_Parent.DataModified(false, updatePreviewTable);
                }
            }
        }

        private void ConfigureForTime()
        {
            // The previous flag is saved and restored rather than cleared, so that during
            // ConfigureFieldAndTable the flag stays set and UpdateTable below still does nothing.
            bool wasConfiguring = m_Configuring;
            m_Configuring = true;

            comboBox2.Visible = lblTable.Visible = lblPercentage.Visible = maskedTextBox1.Visible = interactiveHelpAnchor1.Visible = m_PercentageValue.Visible = false;
            m_Label.Visible = true;
            m_GenerationTime.Visible = true;

            // The time picker takes the place of the table label, on the same row as the type
            // selector.
            m_GenerationTime.Location = new Point(lblTable.Location.X, comboBox1.Location.Y);

            // The stored span is added to the earliest SqlDateTime value so the picker gets a
            // valid DateTime whose time of day equals the span. For example, a span of one minute
            // thirty seconds shows as 00:01:30. ChangedEdit reads back only TimeOfDay, so only
            // spans under 24 hours survive a round trip.
            m_GenerationTime.Value = new DateTime(SqlDateTime.MinValue.Value.Ticks + m_SDGTable.PopulationDetails.TimeToPopulate.Ticks);

            // The hint label goes just right of the picker and is centred vertically. With the
            // designer heights of 24 and 17, the offset is 7/2 = 3 in integer division.
            m_Label.Location = m_GenerationTime.Location + new Size(m_GenerationTime.Size.Width, (m_GenerationTime.Height - m_Label.Height)/ 2);

            m_Configuring = wasConfiguring;

            // Outside configuration, this writes the time setting to the table straight away.
            UpdateTable();
        }

        private void ConfigureForMappedTable()
        {
            bool wasConfiguring = m_Configuring;
            m_Configuring = true;

            // No editor is needed: the count is taken from the mapped data.
            comboBox2.Visible = m_Label.Visible = lblTable.Visible = lblPercentage.Visible = maskedTextBox1.Visible = interactiveHelpAnchor1.Visible = m_PercentageValue.Visible = m_GenerationTime.Visible = false;

            m_Configuring = wasConfiguring;

            UpdateTable();
        }

        private void ConfigureForProportion()
        {
            bool wasConfiguring = m_Configuring;
            m_Configuring = true;

            m_Label.Visible = maskedTextBox1.Visible =  m_GenerationTime.Visible = false;
            comboBox2.Visible = lblTable.Visible = lblPercentage.Visible = interactiveHelpAnchor1.Visible = m_PercentageValue.Visible = true;

            // The shared numeric editor takes the position of the hidden masked text box, next to
            // the percentage label.
            m_PercentageValue.Location = maskedTextBox1.Location;
            m_PercentageValue.Minimum = Decimal.Zero;
            // A percentage range of 0 to 10000 means a proportion from 0 to 100 times the
            // reference table.
            m_PercentageValue.Maximum = 10000;
            m_PercentageValue.Width = 50;
            // For example, a proportion of 0.25 shows as 25. A stored proportion outside 0 to 100
            // would make NumericUpDown throw, because its value would fall outside the range.
            m_PercentageValue.Value = Convert.ToDecimal((m_SDGTable.PopulationDetails.Proportion * 100));
            if (m_SDGTable.PopulationDetails.ProportionTable != null)
            {
                comboBox2.SelectedText = m_SDGTable.PopulationDetails.ProportionTable.FullyQualifiedName;
            }
            else
            {
                comboBox2.SelectedText = "";
            }

            m_Configuring = wasConfiguring;

            UpdateTable();
        }

        private void ConfigureForRowCount()
        {
            bool wasConfiguring = m_Configuring;
            m_Configuring = true;

            comboBox2.Visible = interactiveHelpAnchor1.Visible = m_Label.Visible = lblTable.Visible = lblPercentage.Visible = maskedTextBox1.Visible = m_GenerationTime.Visible = false;

            // In row-count mode the same numeric editor moves to the first row and widens, to fit
            // large numbers with thousands separators.
            m_PercentageValue.Location = new Point(lblTable.Location.X, comboBox1.Location.Y);

            m_PercentageValue.Width = 120;
            
            m_PercentageValue.Visible = true;
            m_PercentageValue.Minimum = Decimal.Zero;
            // Setting the maximum to Int64.MaxValue keeps Convert.ToInt64 in ChangedEdit from
            // overflowing.
            m_PercentageValue.Maximum = Int64.MaxValue;
            m_PercentageValue.Value = Convert.ToDecimal(m_SDGTable.PopulationDetails.RowCount);

            m_Configuring = wasConfiguring;

            UpdateTable();
        }
        
        /// <summary>
        /// Shared handler for the masked text box, the numeric editor and the time picker. It reads
        /// whichever value the current type uses into its cached field, then writes it out.
        /// </summary>
        private void ChangedEdit(object sender, EventArgs e)
        {
            if (!m_Configuring)
                try
                {
                    bool preview = false;
                    switch (m_CurrentPopulationType)
                    {
                        case PopulationType.RowCount:
                            // Only a row-count change asks the parent to refresh its preview as
                            // well.
                            m_RowCount = Convert.ToInt64(m_PercentageValue.Value);
                            preview = true;
                            break;
                        case PopulationType.Proportion:
                            // For example, an entry of 150 becomes a proportion of 1.5.
                            m_Proportion = Convert.ToDouble(m_PercentageValue.Value) / 100.0;
                            break;
                        case PopulationType.MappedTableCount:
                            break;
                        case PopulationType.Time:
                            m_TimeToPopulate = m_GenerationTime.Value.TimeOfDay;
                            break;
                        default:
                            break;
                    }
                    UpdateTable(preview);
                }
                catch (NullReferenceException)
                {
                    
                }
        }

        /// <summary>
        /// Draws each reference table by its fully qualified name, shortened with an ellipsis when
        /// too long. The highlighted entry's full name is shown in a tooltip.
        /// </summary>
        private void OnDrawItem(object sender, DrawItemEventArgs e)
        {
            // An index of -1 means there is no item to draw, so nothing is painted.
            if(e.Index != -1)
            {
                SDGTableReference item = comboBox2.Items[e.Index] as SDGTableReference;
                if(item != null)
                {
                    e.DrawBackground();
                    Brush brush = SystemBrushes.ControlText;
                    // The focused combo draws its text in highlight colours. A disabled state
                    // overrides this below.
                    if (comboBox2.Focused)
                    {
                        if ((e.State & DrawItemState.Selected) != 0)
                        {
                            brush = SystemBrushes.HighlightText;
                        }
                        else
                        {
                            brush = SystemBrushes.ActiveCaptionText;
                        }
                    }
                    if ((e.State & DrawItemState.Selected) != 0)
                    {
                        ControlPaint.DrawFocusRectangle(e.Graphics, e.Bounds);
                    }
                    if ((e.State & DrawItemState.Disabled) != 0)
                    {
                        brush = SystemBrushes.ControlDark;
                        e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
                    }
                    StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Center;
                    format.Trimming = StringTrimming.EllipsisPath;

                    string text = item.FullyQualifiedName;

                    RectangleF boundingRectRel = new RectangleF(e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height);
                    
                    e.Graphics.DrawString(text, SystemFonts.DefaultFont, brush, boundingRectRel, format);
                    format.Dispose();

                    // The tooltip is placed at the bottom-right corner of the highlighted item, so
                    // the full name can be read even when trimmed.
                    if (((e.State) & DrawItemState.Selected) == DrawItemState.Selected)
                    {
                        toolTip1.Show(text, comboBox2, e.Bounds.Right, e.Bounds.Bottom);
                    }
                    else
                    {
                        toolTip1.Hide(comboBox2);
                    }
                }
            }
        }

        /// <summary>
        /// Uses an as cast, so a selection that is not a table reference stores null as the
        /// proportion table.
        /// </summary>
        private void OnChangedProportionOf(object sender, EventArgs e)
        {
            if(!m_Configuring)
            {
                m_ProportionTable = comboBox2.SelectedItem as SDGTableReference;
                UpdateTable();
            }
        }

        private void lblParameterOfGeneration_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Turns each population type into the text shown in the type selector. Any value not
        /// listed is drawn as placeholder text.
        /// </summary>
        private void OnDrawTypeItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index != -1)
            {
                PopulationType item = (PopulationType) comboBox1.Items[e.Index];
                string name = string.Empty;
                switch (item)
                {
                    case PopulationType.RowCount:
                        name = "Numeric value" ;
                        break;
                    case PopulationType.Proportion:
                        name = "Proportion of table";
                        break;
                    case PopulationType.Time:
                        name = "Generation time";
                        break;
                    case PopulationType.MappedTableCount:
                        name = "Same as mapped data";
                        break;
                    default:
                        name = "???";
                        break;
                }

                e.DrawBackground();
                

                Brush brush = SystemBrushes.ControlText;
                if (comboBox1.Focused)
                {
                    if ((e.State & DrawItemState.Selected) != 0)
                    {
                        brush = SystemBrushes.HighlightText;
                    }
                    else
                    {
                        brush = SystemBrushes.ActiveCaptionText;
                    }
                }
                if ((e.State & DrawItemState.Selected) != 0)
                {
                    ControlPaint.DrawFocusRectangle(e.Graphics, e.Bounds);
                }
                if ((e.State & DrawItemState.Disabled) != 0)
                {
                    brush = SystemBrushes.ControlDark;
                    e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
                }
                // The text is drawn from the top-left corner of the item with no trimming, unlike
                // the reference-table list.
                e.Graphics.DrawString(name, SystemFonts.DefaultFont, brush, new PointF(e.Bounds.Left, e.Bounds.Top));
            }
        }

        private void toolTip1_Popup(object sender, PopupEventArgs e)
        {
           
        }

        /// <summary>
        /// The tooltip shown while drawing stays up until hidden, so it is removed when the list
        /// closes.
        /// </summary>
        private void comboBox2_DropDownClosed(object sender, EventArgs e)
        {
            toolTip1.Hide(comboBox2);
        }

        /// <summary>
        /// Disposes the component container, which owns the tooltip, before the base control cleans
        /// up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the child controls and attaches the event handlers above. Most
        /// editors start hidden until a population type is chosen.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.maskedTextBox1 = new System.Windows.Forms.MaskedTextBox();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.lblParameterOfGeneration = new System.Windows.Forms.Label();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.lblTable = new System.Windows.Forms.Label();
            this.lblPercentage = new System.Windows.Forms.Label();
            this.interactiveHelpAnchor1 = new ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor();
            this.m_PercentageValue = new System.Windows.Forms.NumericUpDown();
            this.m_Label = new System.Windows.Forms.Label();
            this.m_GenerationTime = new System.Windows.Forms.DateTimePicker();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_PercentageValue)).BeginInit();
            this.SuspendLayout();
            // 
            // maskedTextBox1
            // 
            this.maskedTextBox1.Location = new System.Drawing.Point(639, 1);
            this.maskedTextBox1.Mask = "90:00";
            this.maskedTextBox1.Name = "maskedTextBox1";
            this.maskedTextBox1.Size = new System.Drawing.Size(45, 24);
            this.maskedTextBox1.TabIndex = 6;
            this.maskedTextBox1.ValidatingType = typeof(System.DateTime);
            this.maskedTextBox1.Visible = false;
            this.maskedTextBox1.ModifiedChanged += new System.EventHandler(this.ChangedEdit);
            this.maskedTextBox1.TextChanged += new System.EventHandler(this.ChangedEdit);
            // 
            // comboBox1
            // 
            this.comboBox1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(138, 0);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(152, 25);
            this.comboBox1.TabIndex = 1;
            this.comboBox1.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.OnDrawTypeItem);
            this.comboBox1.SelectedValueChanged += new System.EventHandler(this.OnSelectedValueChanged);
            // 
            // lblParameterOfGeneration
            // 
            this.lblParameterOfGeneration.AutoSize = true;
            this.lblParameterOfGeneration.Location = new System.Drawing.Point(-1, 3);
            this.lblParameterOfGeneration.Margin = new System.Windows.Forms.Padding(0);
            this.lblParameterOfGeneration.Name = "lblParameterOfGeneration";
            this.lblParameterOfGeneration.Size = new System.Drawing.Size(176, 17);
            this.lblParameterOfGeneration.TabIndex = 0;
            this.lblParameterOfGeneration.Text = "Specify number of rows by:";
            this.lblParameterOfGeneration.Click += new System.EventHandler(this.lblParameterOfGeneration_Click);
            // 
            // comboBox2
            // 
            this.comboBox2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Location = new System.Drawing.Point(400, 0);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Size = new System.Drawing.Size(179, 25);
            this.comboBox2.TabIndex = 3;
            this.comboBox2.Visible = false;
            this.comboBox2.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.OnDrawItem);
            this.comboBox2.DropDownClosed += new System.EventHandler(this.comboBox2_DropDownClosed);
            this.comboBox2.SelectedValueChanged += new System.EventHandler(this.OnChangedProportionOf);
            // 
            // lblTable
            // 
            this.lblTable.AutoSize = true;
            this.lblTable.Location = new System.Drawing.Point(300, 3);
            this.lblTable.Margin = new System.Windows.Forms.Padding(0);
            this.lblTable.Name = "lblTable";
            this.lblTable.Size = new System.Drawing.Size(122, 17);
            this.lblTable.TabIndex = 2;
            this.lblTable.Text = "Table of reference:";
            this.lblTable.Visible = false;
            // 
            // lblPercentage
            // 
            this.lblPercentage.AutoSize = true;
            this.lblPercentage.Location = new System.Drawing.Point(587, 4);
            this.lblPercentage.Name = "lblPercentage";
            this.lblPercentage.Size = new System.Drawing.Size(64, 17);
            this.lblPercentage.TabIndex = 5;
            this.lblPercentage.Text = "Value %:";
            this.lblPercentage.Visible = false;
            // 
            // interactiveHelpAnchor1
            // 
            this.interactiveHelpAnchor1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.interactiveHelpAnchor1.HelpSource = null;
            this.interactiveHelpAnchor1.HelpText = null;
            this.interactiveHelpAnchor1.Location = new System.Drawing.Point(692, 3);
            this.interactiveHelpAnchor1.MaximumSize = new System.Drawing.Size(16, 16);
            this.interactiveHelpAnchor1.MinimumSize = new System.Drawing.Size(16, 16);
            this.interactiveHelpAnchor1.Name = "interactiveHelpAnchor1";
            this.interactiveHelpAnchor1.Size = new System.Drawing.Size(16, 16);
            this.interactiveHelpAnchor1.TabIndex = 8;
            this.interactiveHelpAnchor1.Visible = false;
            // 
            // m_PercentageValue
            // 
            this.m_PercentageValue.Location = new System.Drawing.Point(639, 26);
            this.m_PercentageValue.Name = "m_PercentageValue";
            this.m_PercentageValue.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_PercentageValue.Size = new System.Drawing.Size(111, 24);
            this.m_PercentageValue.TabIndex = 7;
            this.m_PercentageValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_PercentageValue.ThousandsSeparator = true;
            this.m_PercentageValue.ValueChanged += new System.EventHandler(this.ChangedEdit);
            // 
            // m_Label
            // 
            this.m_Label.AutoSize = true;
            this.m_Label.Location = new System.Drawing.Point(474, 30);
            this.m_Label.Name = "m_Label";
            this.m_Label.Size = new System.Drawing.Size(80, 17);
            this.m_Label.TabIndex = 9;
            this.m_Label.Text = "(hh:mm:ss)";
            this.m_Label.Visible = false;
            // 
            // m_GenerationTime
            // 
            this.m_GenerationTime.CustomFormat = "HH:mm:ss";
            this.m_GenerationTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.m_GenerationTime.Location = new System.Drawing.Point(394, 27);
            this.m_GenerationTime.Name = "m_GenerationTime";
            this.m_GenerationTime.ShowUpDown = true;
            this.m_GenerationTime.Size = new System.Drawing.Size(74, 24);
            this.m_GenerationTime.TabIndex = 10;
            this.m_GenerationTime.Value = new System.DateTime(2008, 7, 11, 0, 1, 0, 0);
            this.m_GenerationTime.ValueChanged += new System.EventHandler(this.ChangedEdit);
            // 
            // toolTip1
            // 
            this.toolTip1.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip1_Popup);
            // 
            // RowGeneration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.maskedTextBox1);
            this.Controls.Add(this.comboBox2);
            this.Controls.Add(this.m_GenerationTime);
            this.Controls.Add(this.m_Label);
            this.Controls.Add(this.m_PercentageValue);
            this.Controls.Add(this.interactiveHelpAnchor1);
            this.Controls.Add(this.lblPercentage);
            this.Controls.Add(this.lblTable);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.lblParameterOfGeneration);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "RowGeneration";
            this.Size = new System.Drawing.Size(799, 57);
            ((System.ComponentModel.ISupportInitialize)(this.m_PercentageValue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

}
