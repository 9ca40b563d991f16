/*
 * A wizard page that previews the first 100 rows of a CSV file in a DevExpress grid and lets the
 * user choose, for each column, a type (automatic, date, string or number), a date format, and the
 * target table column it maps to. Initialize must run before ReInitialize, because ReInitialize
 * reads the current CSVSettings' column list. Each refresh of the preview lines up the column
 * definitions with the grid columns. Clicking a column makes it active, and the radio, format and
 * mapping handlers then edit the definition at that column's AbsoluteIndex.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DataStreams.Csv;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using ZalriLio.Shared.Controls.InteractiveHelp;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.TableSources.CSV;
using ZalriLio.SQLDataGenerator.UI.Properties;

namespace ZalriLio.SQLDataGenerator.UI.Forms.Import.CSV;

internal class CSVPage2 : UserControl
{
    /// <summary>
    /// Light yellow background used for the active column's cells and header.
    /// </summary>
    private readonly Color SELECTED_COLOR = Color.FromArgb(255, 255, 192);
    /// <summary>
    /// Display names of the target table's fields, refilled by Initialize; these are the items
    /// offered in the mapping dropdown.
    /// </summary>
    private readonly IList<string> m_CurrentTableColumnNames = new List<string>();
    /// <summary>
    /// Grid column being edited; its AbsoluteIndex selects the definition every settings handler
    /// changes, so UpdatePreviewGrid must have set it first.
    /// </summary>
    private GridColumn m_ActiveColumn;
    private string m_FileName;
    /// <summary>
    /// When false, the next preview discards the column definitions and rebuilds them from the
    /// file.
    /// </summary>
    private bool m_HasBeenInitialized;

    private IContainer components;
    private GridControl m_TextPreviewGrid;
    private GridView m_MainGridView;
    private GroupBox m_ColumnType;
    private RadioButton m_Automatic;
    private RadioButton m_DateTime;
    private RadioButton m_Number;
    private RadioButton m_String;
    private ComboBox m_DateFormat;
    private InteractiveHelpAnchor interactiveHelpAnchor1;
    private InteractiveHelpAnchor interactiveHelpAnchor2;
    private Label label1;
    private ComboBox m_ColumnsToMapTo;

    public CSVPage2()
    {
        InitializeComponent();
        interactiveHelpAnchor1.HelpText = Resources.SDG_IH_CSVAutomatic;
        interactiveHelpAnchor2.HelpText = Resources.SDG_IH_CSVRenameColumn;
    }

    /// <summary>
    ///     Gets the current CSV settings.
    /// </summary>
    public CSVSettings CSVSettings { get; private set; }

    /// <summary>
    ///     Initializes our variables.
    /// </summary>
    public void ReInitialize(CSVSettings settings)
    {
        // Keeps the existing column definitions but takes every parsing option from the argument,
        // so per-column choices survive an option change unless the column count then differs.
        CSVSettings = new CSVSettings(CSVSettings.ColumnSettings, settings.RowsToSkip, settings.TextQualifier,
            settings.TrimWhitespace, settings.UseTextQualifier, settings.Delimiter, settings.EscapeMode);
        UpdatePreviewGrid();
    }

    /// <summary>
    ///     Configures our current settings for the new file set.
    /// </summary>
    internal void Initialize(string fileName, CSVSettings settings, SDGTable sdgTable)
    {
        // Cleared first so repeated calls do not accumulate duplicate names.
        m_CurrentTableColumnNames.Clear();
        foreach (var field in sdgTable.SDGFields) m_CurrentTableColumnNames.Add(field.DisplayName);

        m_FileName = fileName;

        // Supplied settings count as configured and are kept on the first preview if their column
        // count matches the file; the null branch's empty list differs from any file with columns,
        // so definitions get built from the file.
        if (settings != null)
        {
            CSVSettings = settings;
            m_HasBeenInitialized = true;
        }
        else
        {
            CSVSettings = new CSVSettings(new List<CSVColumnDefinition>(), 0, ',', false, false, ' ',
                CSVEscapeMode.Quotes);
        }
    }


    /// <summary>
    ///     Updates the preview grid based on the supplied settings and the gridview's columns.
    /// </summary>
    private void UpdatePreviewGrid()
    {
        using (var reader = new CsvReader(m_FileName))
        {
            // Options must reach the reader before ReadToEnd, or the preview would parse with the
            // reader's own defaults.
            UpdateOptions(reader.Settings);
            // Only a RowsToSkip of exactly 1 passes true; 0 and 2 or more both pass false.
            var table = reader.ReadToEnd(CSVSettings.RowsToSkip == 1, 100ul); // read the first 100 rows

            // For example, switching the delimiter from ',' to ';' can turn 3 columns into 1,
            // which replaces the 3 definitions with a single Auto one.
            if (!m_HasBeenInitialized ||
                CSVSettings.ColumnSettings.Count != table.Columns.Count) // Only reconfigure if new settings.
            {
                InitializeCurrentSettings(table);
                m_HasBeenInitialized = true;
            }
            else
                ConfigureSettingsFrom(table);

            // PopulateColumns regenerates the grid columns from the table, so headers pick up the
            // renamed DataColumn names.
            m_TextPreviewGrid.DataSource = table;
            m_TextPreviewGrid.DefaultView.PopulateColumns();
        }

        // Selecting the first column sets m_ActiveColumn for the handlers; a table with no columns
        // leaves it unchanged.
        if (m_MainGridView.Columns.Count > 0) ChangeColumn(m_MainGridView.Columns[0]);
    }
    

    /// <summary>
    ///     Configures the <see cref="CSVSettings" /> based on the supplied <see cref="DataTable" />.
    /// </summary>
    private void ConfigureSettingsFrom(DataTable dataTable)
    {
        var i = 0;
        // Relies on the caller's count check so index i exists; data column i takes the saved name
        // of definition i.
        foreach (DataColumn column in dataTable.Columns) column.ColumnName = CSVSettings.ColumnSettings[i++].Name;
    }

    /// <summary>
    ///     Creates new <see cref="CSVSettings" /> with a default column definition for each column of the supplied
    ///     <see cref="DataTable" />.
    /// </summary>
    private void InitializeCurrentSettings(DataTable dataTable)
    {
        var columnSettings = new List<CSVColumnDefinition>();
        foreach (DataColumn column in dataTable.Columns)
        {
            // Each new column starts as Auto with an empty format; a DataColumn's default value is
            // DBNull unless set, and that converts to an empty string.
            var type = CSVColumnType.Auto;
            string format, defaultValue;
            format = defaultValue = string.Empty;
            if (column.DefaultValue != null) defaultValue = column.DefaultValue.ToString();

            columnSettings.Add(new CSVColumnDefinition(column.ColumnName, type, defaultValue, format));
        }

        // A new settings object is built with the parsing options copied, rather than changing the
        // column list in place.
        CSVSettings = new CSVSettings(columnSettings, CSVSettings.RowsToSkip, CSVSettings.TextQualifier,
            CSVSettings.TrimWhitespace, CSVSettings.UseTextQualifier, CSVSettings.Delimiter, CSVSettings.EscapeMode);
    }

    /// <summary>
    ///     Configures the supplied <see cref="CsvReader.UserSettings" />.
    /// </summary>
    private void UpdateOptions(CsvReader.UserSettings settings)
    {
        settings.Delimiter = CSVSettings.Delimiter;
        settings.TrimWhitespace = CSVSettings.TrimWhitespace;
        settings.UseTextQualifier = CSVSettings.UseTextQualifier;
        // Only DoubleTextQualifier maps to its counterpart; any other mode becomes Quotes.
        settings.EscapeMode = CSVSettings.EscapeMode == CSVEscapeMode.DoubleTextQualifier
            ? EscapeMode.DoubleTextQualifier
            : EscapeMode.Quotes;
        settings.TextQualifier = CSVSettings.TextQualifier;
    }

    #region Column Mapping
    /// <summary>
    ///     Sets the dropdown's items using the supplied columns. Puts the given name at the top if not found.
    /// </summary>
    private void ConfigureColumnMaps(string currentName)
    {
        // Rebuilt on each column change, so the list always starts from the table's field names.
        m_ColumnsToMapTo.Items.Clear();
        foreach (var name in m_CurrentTableColumnNames) m_ColumnsToMapTo.Items.Add(name);

        // A name that is not a table field, such as a header read from the file, is put at the top
        // so it can still be selected.
        if (!m_ColumnsToMapTo.Items.Contains(currentName)) m_ColumnsToMapTo.Items.Insert(0, currentName);

        m_ColumnsToMapTo.SelectedIndex = m_ColumnsToMapTo.Items.IndexOf(currentName);
    }

    #endregion

    #region Column Type

    /// <summary>
    ///     Makes the supplied column the active one. Adjusts the interface accordingly.
    /// </summary>
    private void ChangeColumn(GridColumn column)
    {
        m_ActiveColumn = column;
        // Repaints so the highlight moves to the new column.
        m_TextPreviewGrid.Invalidate(false);
        // Assumes definitions and grid columns share the same order.
        var next = CSVSettings.ColumnSettings[column.AbsoluteIndex];
        ConfigureColumnMaps(next.Name);

        switch (next.CSVColumnType)
        {
            default:
                break;
            case CSVColumnType.Auto:
                m_Automatic.Checked = true;
                break;
            case CSVColumnType.Date:
                // Checking an already-checked radio raises no CheckedChanged, so the date handler
                // is called directly to load this column's format.
                if (m_DateTime.Checked) OnChangedToDate(m_DateTime, EventArgs.Empty);
                else m_DateTime.Checked = true;
                break;
            case CSVColumnType.String:
                m_String.Checked = true;
                break;
            case CSVColumnType.Number:
                m_Number.Checked = true;
                break;
        }
    }

    #endregion

    #region Events
    private void m_TextPreviewGrid_MouseDown(object sender, MouseEventArgs e)
    {
        // Only clicks on a header or a data cell change the active column.
        if (m_TextPreviewGrid.DefaultView.CalcHitInfo(e.Location) is GridHitInfo hit)
            if (hit.InColumn || hit.InRowCell)
                ChangeColumn(hit.Column);
    }

    #endregion

    #region Drawing Code

    private void OnCustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
    {
        // The active column gets a yellow fill and black text.
        if (e.Column == m_ActiveColumn)
        {
            using (Brush brush = new SolidBrush(SELECTED_COLOR))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            e.Appearance.ForeColor = Color.Black;
        }
    }

    private void DrawColumnText(ColumnHeaderCustomDrawEventArgs e, Rectangle r)
    {
        // With the -2 inset applied by the caller, text sits 5 px from each side horizontally.
        r.Inflate(-3, 0);
        e.Appearance.DrawString(e.Cache, e.Column.Caption, r);
    }

    private void OnCustomDrawHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
    {
        // A null column is left to the grid's default painting.
        if (e.Column == null)
        {
            e.Handled = false;
            return;
        }

        var r = e.Bounds;
        Brush br = SystemBrushes.ControlDark;
        Brush bb = SystemBrushes.Control;
        // Only the brush created here is disposed; the system brushes are shared.
        if (e.Column == m_ActiveColumn) bb = new SolidBrush(SELECTED_COLOR);
        // A pressed header is filled dark, otherwise normal or yellow.
        e.Graphics.FillRectangle(e.Info.State == ObjectState.Pressed ? br : bb, r);
        if (e.Column == m_ActiveColumn) bb.Dispose();
        r.Inflate(-2, -4);
        DrawColumnText(e, r);
        r = e.Bounds;
        // A bump line along the bottom of the full bounds; the right separator is then drawn 2 px
        // shorter at the top and bottom.
        ControlPaint.DrawBorder3D(e.Graphics, r, Border3DStyle.Bump, Border3DSide.Bottom);

        r.Inflate(0, -2);
        ControlPaint.DrawBorder3D(e.Graphics, r, Border3DStyle.SunkenOuter, Border3DSide.Right);

        // Marks the header as painted so the grid skips its default drawing.
        e.Handled = true;
    }
    #endregion

    #region Changing Column Settings

    private void SetColumnName(string columnName)
    {
        var isValidName = true;

        // Get the column data
        var csvColumn = CSVSettings.ColumnSettings[m_ActiveColumn.AbsoluteIndex];

        // A name is refused if another definition already has it, using case-sensitive comparison,
        // so "Id" is accepted beside "id".
        foreach (var col in CSVSettings.ColumnSettings)
            if (col != csvColumn && col.Name == columnName)
            {
                isValidName = false;
                break;
            }

        // A refused name leaves the old one in place without any message; the DataColumn itself is
        // renamed only on the next preview refresh.
        if (isValidName)
        {
            csvColumn.Name = columnName;
            m_ActiveColumn.Caption = columnName;
        }
    }

    /// <summary>
    /// This and the string and number handlers set the type, then disable and clear the format box
    /// and drop the stored format.
    /// </summary>
    private void OnChangedToAutomatic(object sender, EventArgs e)
    {
        var next = CSVSettings.ColumnSettings[m_ActiveColumn.AbsoluteIndex];
        next.CSVColumnType = CSVColumnType.Auto;
        m_DateFormat.Enabled = false;
        m_DateFormat.Text = string.Empty;
        next.Format = null;
    }

    private void OnChangedToDate(object sender, EventArgs e)
    {
        var next = CSVSettings.ColumnSettings[m_ActiveColumn.AbsoluteIndex];
        next.CSVColumnType = CSVColumnType.Date;

        // A date column keeps its stored format when it is made active again; one coming from
        // another type has a null format and gets this default.
        if (string.IsNullOrEmpty(next.Format)) next.Format = "yyyy/MM/dd hh:mm:ss";
        m_DateFormat.Text = next.Format;
        m_DateFormat.Enabled = true;
    }

    private void OnChangedToString(object sender, EventArgs e)
    {
        var next = CSVSettings.ColumnSettings[m_ActiveColumn.AbsoluteIndex];
        next.CSVColumnType = CSVColumnType.String;
        m_DateFormat.Enabled = false;
        m_DateFormat.Text = string.Empty;
        next.Format = null;
    }

    private void OnChangedToNumber(object sender, EventArgs e)
    {
        var next = CSVSettings.ColumnSettings[m_ActiveColumn.AbsoluteIndex];
        next.CSVColumnType = CSVColumnType.Number;
        m_DateFormat.Enabled = false;
        m_DateFormat.Text = string.Empty;
        next.Format = null;
    }

    private void OnSelectedDateAndTimeFormat(object sender, EventArgs e)
    {
        // Wired to both selection and Leave, so a typed custom format is stored once focus leaves
        // the box.
        CSVSettings.ColumnSettings[m_ActiveColumn.AbsoluteIndex].Format = m_DateFormat.Text;
    }
    #endregion

    private void m_ColumnsToMapTo_TextChanged(object sender, EventArgs e)
    {
        // Runs on every text change, so a name that matches another column at some point while
        // typing is refused at that step.
        SetColumnName(m_ColumnsToMapTo.Text);
    }

    private void m_ColumnsToMapTo_DrawItem(object sender, DrawItemEventArgs e)
    {
        // Index -1 means there is no item to draw.
        if (e.Index == -1) return;
        e.DrawBackground();

        var fgColor = SystemColors.ControlText;
        // The "in use" note uses a lighter shade of the normal text colour, or a darker shade of
        // the highlight text colour when the item is selected.
        var disabledColor = ControlPaint.Light(fgColor);
        if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
        {
            fgColor = SystemColors.HighlightText; // item is selected, use highlight text color
            disabledColor = ControlPaint.Dark(fgColor);
        }

        var itemText = m_ColumnsToMapTo.Items[e.Index] as string;
        // Names already held by another CSV column get a small note after the text.
        var alreadyInUse = IsColumnAlreadyUsed(itemText);

        e.DrawFocusRectangle();
        using (SolidBrush br = new SolidBrush(fgColor))
        {
#pragma warning disable DE0017 // Possibly incorrect string format argument type
            e.Graphics.DrawString(itemText, e.Font, br, e.Bounds);
#pragma warning restore DE0017 // Possibly incorrect string format argument type
        }

        if (alreadyInUse)
        {
            using (SolidBrush br = new SolidBrush(disabledColor))
            {
#pragma warning disable DE0017 // Possibly incorrect string format argument type
                // Measuring with a trailing "." leaves a small gap before the note.
                var mainSize = e.Graphics.MeasureString(itemText + ".", e.Font);
#pragma warning restore DE0017 // Possibly incorrect string format argument type
                var r = e.Bounds;

                // after drawing the main text, draw additional info next to it
                r.X += (int)(mainSize.Width + 0.5);
                using (Font indicator = new Font(e.Font.FontFamily, 6))
                {
                    var msg = "(already in use)";
#pragma warning disable DE0017 // Possibly incorrect string format argument type
                    var subSize = e.Graphics.MeasureString(msg, indicator);
#pragma warning restore DE0017 // Possibly incorrect string format argument type
                    // Shifts the 6-point note down by the height difference so it sits at the
                    // bottom of the item rather than the top.
                    r.Y += (int)(mainSize.Height - subSize.Height);
                    e.Graphics.DrawString(msg, indicator, br, r);
                }
            }
        }
    }

    private bool IsColumnAlreadyUsed(string columnName)
    {
        // Skips the active column so its own name is not flagged, the same rule SetColumnName
        // applies.
        var used = false;
        for (var i = 0; i < CSVSettings.ColumnSettings.Count; i++)
            if (i != m_ActiveColumn.AbsoluteIndex &&
                CSVSettings.ColumnSettings[i].Name == columnName)
            {
                used = true;
                break;
            }

        return used;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null) components.Dispose();
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        m_TextPreviewGrid = new GridControl();
        m_MainGridView = new GridView();
        m_ColumnType = new GroupBox();
        m_DateFormat = new ComboBox();
        interactiveHelpAnchor1 = new InteractiveHelpAnchor();
        m_Automatic = new RadioButton();
        m_DateTime = new RadioButton();
        m_Number = new RadioButton();
        m_String = new RadioButton();
        interactiveHelpAnchor2 = new InteractiveHelpAnchor();
        label1 = new Label();
        m_ColumnsToMapTo = new ComboBox();
        ((ISupportInitialize)m_TextPreviewGrid).BeginInit();
        ((ISupportInitialize)m_MainGridView).BeginInit();
        m_ColumnType.SuspendLayout();
        SuspendLayout();
        //
        // m_TextPreviewGrid
        //
        m_TextPreviewGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        m_TextPreviewGrid.EmbeddedNavigator.Name = "";
        m_TextPreviewGrid.Location = new Point(3, 3);
        m_TextPreviewGrid.MainView = m_MainGridView;
        m_TextPreviewGrid.Name = "m_TextPreviewGrid";
        m_TextPreviewGrid.Size = new Size(608, 183);
        m_TextPreviewGrid.TabIndex = 0;
        m_TextPreviewGrid.ViewCollection.AddRange(new BaseView[] { m_MainGridView });
        //
        // m_MainGridView
        //
        m_MainGridView.Appearance.HorzLine.BackColor = SystemColors.ControlLight;
        m_MainGridView.Appearance.HorzLine.Options.UseBackColor = true;
        m_MainGridView.Appearance.VertLine.BackColor = SystemColors.ControlLight;
        m_MainGridView.Appearance.VertLine.Options.UseBackColor = true;
        m_MainGridView.ColumnPanelRowHeight = 25;
        m_MainGridView.FocusRectStyle = DrawFocusRectStyle.None;
        m_MainGridView.GridControl = m_TextPreviewGrid;
        m_MainGridView.HorzScrollVisibility = ScrollVisibility.Always;
        m_MainGridView.Name = "m_MainGridView";
        m_MainGridView.OptionsBehavior.AutoSelectAllInEditor = false;
        m_MainGridView.OptionsBehavior.Editable = false;
        m_MainGridView.OptionsCustomization.AllowColumnMoving = false;
        m_MainGridView.OptionsCustomization.AllowFilter = false;
        m_MainGridView.OptionsCustomization.AllowGroup = false;
        m_MainGridView.OptionsCustomization.AllowSort = false;
        m_MainGridView.OptionsMenu.EnableColumnMenu = false;
        m_MainGridView.OptionsMenu.EnableFooterMenu = false;
        m_MainGridView.OptionsMenu.EnableGroupPanelMenu = false;
        m_MainGridView.OptionsSelection.EnableAppearanceFocusedCell = false;
        m_MainGridView.OptionsSelection.EnableAppearanceFocusedRow = false;
        m_MainGridView.OptionsSelection.UseIndicatorForSelection = false;
        m_MainGridView.OptionsView.ColumnAutoWidth = false;
        m_MainGridView.OptionsView.ShowFilterPanelMode = ShowFilterPanelMode.Never;
        m_MainGridView.OptionsView.ShowGroupPanel = false;
        m_MainGridView.OptionsView.ShowIndicator = false;
        m_MainGridView.VertScrollVisibility = ScrollVisibility.Always;
        m_MainGridView.CustomDrawColumnHeader += OnCustomDrawHeader;
        m_MainGridView.CustomDrawCell += OnCustomDrawCell;
        m_MainGridView.MouseDown += m_TextPreviewGrid_MouseDown;
        //
        // m_ColumnType
        //
        m_ColumnType.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        m_ColumnType.Controls.Add(m_DateFormat);
        m_ColumnType.Controls.Add(interactiveHelpAnchor1);
        m_ColumnType.Controls.Add(m_Automatic);
        m_ColumnType.Controls.Add(m_DateTime);
        m_ColumnType.Controls.Add(m_Number);
        m_ColumnType.Controls.Add(m_String);
        m_ColumnType.Location = new Point(3, 195);
        m_ColumnType.Name = "m_ColumnType";
        m_ColumnType.Size = new Size(230, 112);
        m_ColumnType.TabIndex = 1;
        m_ColumnType.TabStop = false;
        m_ColumnType.Text = "Column type   ";
        //
        // m_DateFormat
        //
        m_DateFormat.FormattingEnabled = true;
        m_DateFormat.Items.AddRange(new object[]
        {
            "MM/dd/yy", "MM/dd/yyyy", "dd/MM/yy", "dd/MM/yyyy", "yyyy/MM/dd hh:mm:ss", "hh:mm:ss"
        });
        m_DateFormat.Location = new Point(91, 42);
        m_DateFormat.Name = "m_DateFormat";
        m_DateFormat.Size = new Size(121, 21);
        m_DateFormat.TabIndex = 3;
        m_DateFormat.SelectedIndexChanged += OnSelectedDateAndTimeFormat;
        m_DateFormat.Leave += OnSelectedDateAndTimeFormat;
        //
        // interactiveHelpAnchor1
        //
        interactiveHelpAnchor1.Cursor = Cursors.Hand;
        interactiveHelpAnchor1.HelpSource = null;
        interactiveHelpAnchor1.HelpText = null;
        interactiveHelpAnchor1.Location = new Point(71, 0);
        interactiveHelpAnchor1.MaximumSize = new Size(16, 16);
        interactiveHelpAnchor1.MinimumSize = new Size(16, 16);
        interactiveHelpAnchor1.Name = "interactiveHelpAnchor1";
        interactiveHelpAnchor1.Size = new Size(16, 16);
        interactiveHelpAnchor1.TabIndex = 0;
        //
        // m_Automatic
        //
        m_Automatic.AutoSize = true;
        m_Automatic.Location = new Point(13, 19);
        m_Automatic.Name = "m_Automatic";
        m_Automatic.Size = new Size(72, 17);
        m_Automatic.TabIndex = 1;
        m_Automatic.Text = "&Automatic";
        m_Automatic.UseVisualStyleBackColor = true;
        m_Automatic.CheckedChanged += OnChangedToAutomatic;
        //
        // m_DateTime
        //
        m_DateTime.AutoSize = true;
        m_DateTime.Location = new Point(13, 42);
        m_DateTime.Name = "m_DateTime";
        m_DateTime.Size = new Size(71, 17);
        m_DateTime.TabIndex = 2;
        m_DateTime.Text = "&DateTime";
        m_DateTime.UseVisualStyleBackColor = true;
        m_DateTime.CheckedChanged += OnChangedToDate;
        //
        // m_Number
        //
        m_Number.AutoSize = true;
        m_Number.Location = new Point(13, 88);
        m_Number.Name = "m_Number";
        m_Number.Size = new Size(62, 17);
        m_Number.TabIndex = 5;
        m_Number.Text = "&Number";
        m_Number.UseVisualStyleBackColor = true;
        m_Number.CheckedChanged += OnChangedToNumber;
        //
        // m_String
        //
        m_String.AutoSize = true;
        m_String.Checked = true;
        m_String.Location = new Point(13, 65);
        m_String.Name = "m_String";
        m_String.Size = new Size(52, 17);
        m_String.TabIndex = 4;
        m_String.TabStop = true;
        m_String.Text = "&String";
        m_String.UseVisualStyleBackColor = true;
        m_String.CheckedChanged += OnChangedToString;
        //
        // interactiveHelpAnchor2
        //
        interactiveHelpAnchor2.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        interactiveHelpAnchor2.Cursor = Cursors.Hand;
        interactiveHelpAnchor2.HelpSource = null;
        interactiveHelpAnchor2.HelpText = null;
        interactiveHelpAnchor2.Location = new Point(499, 203);
        interactiveHelpAnchor2.MaximumSize = new Size(16, 16);
        interactiveHelpAnchor2.MinimumSize = new Size(16, 16);
        interactiveHelpAnchor2.Name = "interactiveHelpAnchor2";
        interactiveHelpAnchor2.Size = new Size(16, 16);
        interactiveHelpAnchor2.TabIndex = 4;
        //
        // label1
        //
        label1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        label1.AutoSize = true;
        label1.Location = new Point(239, 203);
        label1.Name = "label1";
        label1.Size = new Size(92, 13);
        label1.TabIndex = 2;
        label1.Text = "&Column to map to:";
        //
        // m_ColumnsToMapTo
        //
        m_ColumnsToMapTo.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        m_ColumnsToMapTo.DrawMode = DrawMode.OwnerDrawVariable;
        m_ColumnsToMapTo.FormattingEnabled = true;
        m_ColumnsToMapTo.Location = new Point(336, 200);
        m_ColumnsToMapTo.Name = "m_ColumnsToMapTo";
        m_ColumnsToMapTo.Size = new Size(157, 21);
        m_ColumnsToMapTo.TabIndex = 10;
        m_ColumnsToMapTo.DrawItem += m_ColumnsToMapTo_DrawItem;
        m_ColumnsToMapTo.TextChanged += m_ColumnsToMapTo_TextChanged;
        //
        // CSVPage2
        //
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(m_ColumnsToMapTo);
        Controls.Add(interactiveHelpAnchor2);
        Controls.Add(label1);
        Controls.Add(m_ColumnType);
        Controls.Add(m_TextPreviewGrid);
        MinimumSize = new Size(614, 323);
        Name = "CSVPage2";
        Size = new Size(614, 323);
        ((ISupportInitialize)m_TextPreviewGrid).EndInit();
        ((ISupportInitialize)m_MainGridView).EndInit();
        m_ColumnType.ResumeLayout(false);
        m_ColumnType.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
