/*
 * Shows the action plan about to run against the target database, grouped by action type, next to
 * the project's errors and warnings, and lets the user confirm generation or close. On Load,
 * OnLoadForm fetches the plan and passes it to LoadUpDetails. LoadUpDetails fills the grid, hands
 * the project's messages to the warnings control, then sets the second tab's header.
 * PopulateWarningGrid must run before SetCommentsTabHeader, because it stores the error and
 * warning counts that the header logic reads. Any error disables Generate Data and switches to the
 * second tab, and the report checkbox writes straight through to the application options.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using ZalriLio.SQLDataGenerator.Engine;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.UI.Common;
using ZalriLio.SQLDataGenerator.UI.Controls;
using Action = ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans.Action;
using Resources = ZalriLio.SQLDataGenerator.UI.Properties.Resources;

namespace ZalriLio.SQLDataGenerator.UI.Forms.ActionPlan
{
    internal class DataPopulationSummary : Form
    {
        /// <summary>
        /// Supplies the Project whose messages and data source are displayed; the action plan
        /// itself comes from the static EngineClass.GetActionPlan.
        /// </summary>
        private readonly EngineClass m_EngineClass;

        private IContainer components;
        private Button m_ButtonGenerateData;
        private Button m_Close;
        private XtraTabControl xtraTabControl1;
        private XtraTabPage xtraTabPage1;
        private XtraTabPage xtraTabPage2;
        private GridControl m_ActionPlanGrid;
        private GridView m_ActionPlanView;
        private GridColumn gridColumn3;
        private PictureBox pictureBox3;
        private PictureBox pictureBox4;
        private Label label2;
        private Label label3;
        private Label label1;
        private WarningsAndErrorsControl m_WarningsGrid;
        private Label label4;
        private Label label5;
        private CheckBox m_ShowGenerationReport;
        private GridColumn gridColumn1;

        /// <summary>
        /// InitializeComponent has to run first, because GenerateData and the checkbox assignment
        /// both touch controls it creates; the checkbox starts from the stored option.
        /// </summary>
        public DataPopulationSummary(EngineClass engineClass, bool generateData)
        {
            m_EngineClass = engineClass;
            InitializeComponent();
            GenerateData = generateData;
            m_ShowGenerationReport.Checked = ApplicationOptions.Options.ShowGenerationReportOnCompletion;
        }

        /// <summary>
        /// Write-only. True shows Generate Data and makes it the Enter-key button; false hides it
        /// and makes Enter press m_Close, which returns Cancel.
        /// </summary>
        public bool GenerateData
        {
            set
            {
                if(value)
                {
                    AcceptButton = m_ButtonGenerateData;
                    m_ButtonGenerateData.Visible = true;
                }
                else
                {
                    AcceptButton = m_Close;
                    m_ButtonGenerateData.Visible = false;
                }
            }
        }

        /// <summary>
        /// Reflects the checkbox, whose every change is also copied into the application options.
        /// </summary>
        public bool ShowGenerationReportOnCompletion
        {
            get { return m_ShowGenerationReport.Checked; }
        }

        /// <summary>
        /// Filled by PopulateWarningGrid and read by SetCommentsTabHeader to label the second tab
        /// and enable or block generation.
        /// </summary>
        private int m_TotalErrors;
        private int m_TotalWarnings;
        /// <summary>
        /// Only PreScript and PostScript get the script icon; every other action type keeps the
        /// "Table" image.
        /// </summary>
        private static Image ActionToImagee(Action mw)
        {
            Image image = CommonUtils.GetImage("Table");
            switch (mw.TypeOfAction)
            {
                case ActionType.PreScript:
                case ActionType.PostScript:
                    image = Resources.script;
                    break;
            }
            return image;
        }

        /// <summary>
        /// Heading text for a group row; any action type without its own case falls back to the
        /// enum value's name.
        /// </summary>
        private static string ActionToGroupName(Action mw)
        {
            string groupName;
            switch (mw.TypeOfAction)
            {
                case ActionType.PostScript:
                    groupName = "Post Script";
                    break;
                case ActionType.PreScript:
                    groupName = "Pre Script";
                    break;
                case ActionType.CreateDatabase:
                    groupName = "Create Database";
                    break;
                case ActionType.Delete:
                    groupName = "Delete";
                    break;
                case ActionType.Generation:
                    groupName = "Generate Data";
                    break;
                default:
                    groupName = mw.TypeOfAction.ToString();
                    break;
            }
            return groupName;
        }

        /// <summary>
        /// Integer division rounds odd leftovers down. For example, a 22x30 rectangle at (10,5)
        /// with a 16x16 image gives offsets 3 and 7, so the image is drawn at (13,12).
        /// </summary>
        private static Point CenterImageInRect(Rectangle rectangle, Image image)
        {
            var x = (rectangle.Width - image.Width)/2;
            var y = (rectangle.Height - image.Height)/2;

            return new Point(rectangle.X + x, rectangle.Y + y);
        }

        /// <summary>
        /// Close handler: returns Cancel, the same result the button's own DialogResult sets.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Generate Data handler: returns OK so the caller can go ahead with generation.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Returns false only when plan is null; nothing is then filled in and OnLoadForm closes
        /// the form. Errors take precedence over the empty-plan message, and either one replaces
        /// label5's default text, but the grid and warnings are filled regardless.
        /// </summary>
        private bool LoadUpDetails(SDGProject project, ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans.ActionPlan plan)
        {
            bool ok = false;

            if(plan != null)
            {
                ok = true;

                if(project.AllMessages.NumberOfErrors > 0)
                {
                    label5.Text = "Cannot display Action Plan until critical warnings have been resolved.";
                }
                else if((plan == null) || (plan.Count == 0))
                {
                    label5.Text = "Select tables to populate.";
                }

                PopulateActionPlan(plan);
                PopulateWarningGrid(project);
                SetCommentsTabHeader();

                label3.Text = project.DataSource.ServerName;
                label2.Text = project.DataSource.DatabaseName;

                // label3 auto-sizes to the server name, so the icon is moved to sit 10 px after
                // its right edge and the database name 5 px after the icon.
                pictureBox3.Location = label3.Location + new Size(label3.Size.Width + 10, 0);
                label2.Location = pictureBox3.Location + new Size(pictureBox3.Size.Width + 5, 0);
            }
            return ok;
        }

        /// <summary>
        /// Copies the actions into a new List bound to the grid; a null plan gives an empty grid
        /// rather than a null data source.
        /// </summary>
        private void PopulateActionPlan(IEnumerable<Action> plan)
        {
            var actions = new List<Action>();
            if(plan != null)
            {
                foreach(var a in plan)
                {
                    actions.Add(a);
                }
            }
            m_ActionPlanGrid.DataSource = actions;
        }

        #region Grid drawing methods
        /// <summary>
        /// Every cell shows the row's Action.Message with an ellipsis, whatever column it is in;
        /// setting Handled stops the grid's default drawing.
        /// </summary>
        private void m_MessagesView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            var bounds = e.Bounds;
            var action = (Action)m_ActionPlanView.GetRow(e.RowHandle);
            var formatter = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter; // text formatting options
            TextRenderer.DrawText(e.Graphics, action.Message, SystemFonts.DefaultFont, bounds, SystemColors.ControlText, formatter);

            e.Handled = true;
        }

        /// <summary>
        /// The icon and heading come from the group's first child row. The image is centred in a
        /// slot 6 px wider than itself, and the bold heading starts 3 px after it. For example,
        /// with a 16 px image at X=0 the slot is 22 wide, the image lands at X=3, and the text
        /// starts at X=22.
        /// </summary>
        private void m_MessagesView_CustomDrawGroupRow(object sender, RowObjectCustomDrawEventArgs e)
        {
            var firstChildRowHandle = m_ActionPlanView.GetChildRowHandle(e.RowHandle, 0);
            var action = (Action)m_ActionPlanView.GetRow(firstChildRowHandle);
            var image = ActionToImagee(action);

            var cellBounds = new Rectangle(e.Bounds.X, e.Bounds.Y, image.Width + 6, e.Bounds.Height);
            var imagePoint = CenterImageInRect(cellBounds, image);
            e.Graphics.DrawImage(image, imagePoint);

            var headingText = ActionToGroupName(action);
            var startX = imagePoint.X + image.Size.Width + 3;
            var textRect = new Rectangle(startX, e.Bounds.Y, e.Bounds.Width - (startX), e.Bounds.Height);
            using (var format = new StringFormat {Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter})
            using (var boldFont = new Font(e.Appearance.Font, FontStyle.Bold))
            {
                e.Appearance.DrawString(e.Cache, headingText, textRect, boldFont, SystemBrushes.ControlText, format);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Together with AutoExpandAllGroups, this keeps the whole plan expanded at all times.
        /// </summary>
        private void m_MessagesView_GroupRowCollapsing(object sender, RowAllowEventArgs e)
        {
            // Stop all rows from being collapsed
            e.Allow = false;
        }
        #endregion

        /// <summary>
        /// With one or more errors, the tab reads "1 Error" or "N Errors", gets a warning icon,
        /// becomes selected, and generation is blocked. With no errors, generation is enabled, and
        /// the tab is removed when there are no warnings; for example, 0 errors and 3 warnings
        /// gives "3 Comments".
        /// </summary>
        private void SetCommentsTabHeader()
        {
            if(m_TotalErrors > 0)
            {
                if(m_TotalErrors == 1)
                {
                    xtraTabPage2.Text = "1 Error";
                }
                else
                {
                    xtraTabPage2.Text = string.Format("{0} Errors", m_TotalErrors);
                }
                var image = Resources.Warning_High16;
                xtraTabPage2.Image = image;
                m_ButtonGenerateData.Enabled = false;
                xtraTabControl1.SelectedTabPage = xtraTabPage2;
            }
            else
            {
                m_ButtonGenerateData.Enabled = true;
                if(m_TotalWarnings == 0)
                {
                    xtraTabControl1.TabPages.Remove(xtraTabPage2);
                    xtraTabPage2.Visible = false;
                }
                else if(m_TotalWarnings == 1)
                {
                    xtraTabPage2.Text = "1 Comment";
                }
                else
                {
                    xtraTabPage2.Text = string.Format("{0} Comments", m_TotalWarnings);
                }
            }
        }
        
        /// <summary>
        /// The counts are captured here so SetCommentsTabHeader can read them afterwards.
        /// </summary>
        private void PopulateWarningGrid(SDGProject project)
        {
            var messages = project.AllMessages;
            m_TotalErrors = messages.NumberOfErrors;
            m_TotalWarnings = messages.NumberOfWarnings;
            m_WarningsGrid.Messages = messages;
        }

        /// <summary>
        /// A false result from LoadUpDetails (no plan) closes the dialog as soon as it loads.
        /// </summary>
        private void OnLoadForm(object sender, EventArgs e)
        {
            if(!LoadUpDetails(m_EngineClass.Project, EngineClass.GetActionPlan()))
            {
                Close();
            }
        }

        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Controller.ShowHelpContents(-1);
        }

        /// <summary>
        /// Saves immediately, so the option changes even if the dialog is later cancelled.
        /// </summary>
        private void m_ShowGenerationReport_CheckedChanged(object sender, EventArgs e)
        {
            ApplicationOptions.Options.ShowGenerationReportOnCompletion = m_ShowGenerationReport.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. gridColumn1 is the single grouping column (GroupCount 1), sorted
        /// ascending, and gridColumn3 is the only other column. m_Close is the CancelButton, so
        /// Escape closes the form, and the grid's custom-draw and collapse handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(DataPopulationSummary));
            this.m_ButtonGenerateData = new Button();
            this.m_Close = new Button();
            this.xtraTabControl1 = new XtraTabControl();
            this.xtraTabPage1 = new XtraTabPage();
            this.label5 = new Label();
            this.m_ActionPlanGrid = new GridControl();
            this.m_ActionPlanView = new GridView();
            this.gridColumn1 = new GridColumn();
            this.gridColumn3 = new GridColumn();
            this.xtraTabPage2 = new XtraTabPage();
            this.label4 = new Label();
            this.m_WarningsGrid = new WarningsAndErrorsControl();
            this.pictureBox3 = new PictureBox();
            this.pictureBox4 = new PictureBox();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label1 = new Label();
            this.m_ShowGenerationReport = new CheckBox();
            ((ISupportInitialize)(this.xtraTabControl1)).BeginInit();
            this.xtraTabControl1.SuspendLayout();
            this.xtraTabPage1.SuspendLayout();
            ((ISupportInitialize)(this.m_ActionPlanGrid)).BeginInit();
            ((ISupportInitialize)(this.m_ActionPlanView)).BeginInit();
            this.xtraTabPage2.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((ISupportInitialize)(this.pictureBox4)).BeginInit();
            this.SuspendLayout();
            // 
            // m_ButtonGenerateData
            // 
            this.m_ButtonGenerateData.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_ButtonGenerateData.Location = new Point(397, 381);
            this.m_ButtonGenerateData.Name = "m_ButtonGenerateData";
            this.m_ButtonGenerateData.Size = new Size(100, 23);
            this.m_ButtonGenerateData.TabIndex = 4;
            this.m_ButtonGenerateData.Text = "Generate Data";
            this.m_ButtonGenerateData.UseVisualStyleBackColor = true;
            this.m_ButtonGenerateData.Click += new EventHandler(this.button1_Click);
            // 
            // m_Close
            // 
            this.m_Close.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_Close.DialogResult = DialogResult.Cancel;
            this.m_Close.Location = new Point(508, 381);
            this.m_Close.Name = "m_Close";
            this.m_Close.Size = new Size(75, 23);
            this.m_Close.TabIndex = 5;
            this.m_Close.Text = "Close";
            this.m_Close.UseVisualStyleBackColor = true;
            this.m_Close.Click += new EventHandler(this.button2_Click);
            // 
            // xtraTabControl1
            // 
            this.xtraTabControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.xtraTabControl1.Location = new Point(16, 46);
            this.xtraTabControl1.Name = "xtraTabControl1";
            this.xtraTabControl1.SelectedTabPage = this.xtraTabPage1;
            this.xtraTabControl1.Size = new Size(568, 327);
            this.xtraTabControl1.TabIndex = 7;
            this.xtraTabControl1.TabPages.AddRange(new XtraTabPage[] {
                this.xtraTabPage1,
                this.xtraTabPage2});
            // 
            // xtraTabPage1
            // 
            this.xtraTabPage1.Controls.Add(this.label5);
            this.xtraTabPage1.Controls.Add(this.m_ActionPlanGrid);
            this.xtraTabPage1.Name = "xtraTabPage1";
            this.xtraTabPage1.Size = new Size(562, 299);
            this.xtraTabPage1.Text = "Action Plan";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(3, 17);
            this.label5.Name = "label5";
            this.label5.Size = new Size(283, 13);
            this.label5.TabIndex = 1;
            this.label5.Text = "The data generation actions are listed in execution order.";
            // 
            // m_ActionPlanGrid
            // 
            this.m_ActionPlanGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_ActionPlanGrid.Location = new Point(3, 44);
            this.m_ActionPlanGrid.MainView = this.m_ActionPlanView;
            this.m_ActionPlanGrid.Name = "m_ActionPlanGrid";
            this.m_ActionPlanGrid.Size = new Size(556, 254);
            this.m_ActionPlanGrid.TabIndex = 0;
            this.m_ActionPlanGrid.ViewCollection.AddRange(new BaseView[] {
                this.m_ActionPlanView});
            // 
            // m_ActionPlanView
            // 
            this.m_ActionPlanView.Appearance.GroupRow.BackColor = Color.White;
            this.m_ActionPlanView.Appearance.GroupRow.Options.UseBackColor = true;
            this.m_ActionPlanView.Columns.AddRange(new GridColumn[] {
                this.gridColumn1,
                this.gridColumn3});
            this.m_ActionPlanView.FocusRectStyle = DrawFocusRectStyle.None;
            this.m_ActionPlanView.GridControl = this.m_ActionPlanGrid;
            this.m_ActionPlanView.GroupCount = 1;
            this.m_ActionPlanView.GroupFormat = "[#image]{1} {2}";
            this.m_ActionPlanView.Name = "m_ActionPlanView";
            this.m_ActionPlanView.OptionsBehavior.AutoExpandAllGroups = true;
            this.m_ActionPlanView.OptionsBehavior.Editable = false;
            this.m_ActionPlanView.OptionsCustomization.AllowFilter = false;
            this.m_ActionPlanView.OptionsMenu.EnableColumnMenu = false;
            this.m_ActionPlanView.OptionsNavigation.UseTabKey = false;
            this.m_ActionPlanView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.m_ActionPlanView.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.m_ActionPlanView.OptionsSelection.EnableAppearanceHideSelection = false;
            this.m_ActionPlanView.OptionsView.GroupDrawMode = GroupDrawMode.Standard;
            this.m_ActionPlanView.OptionsView.GroupFooterShowMode = GroupFooterShowMode.Hidden;
            this.m_ActionPlanView.OptionsView.RowAutoHeight = true;
            this.m_ActionPlanView.OptionsView.ShowColumnHeaders = false;
            this.m_ActionPlanView.OptionsView.ShowGroupPanel = false;
            this.m_ActionPlanView.OptionsView.ShowHorizontalLines = DefaultBoolean.False;
            this.m_ActionPlanView.OptionsView.ShowIndicator = false;
            this.m_ActionPlanView.OptionsView.ShowVerticalLines = DefaultBoolean.False;
            this.m_ActionPlanView.SortInfo.AddRange(new GridColumnSortInfo[] {
                new GridColumnSortInfo(this.gridColumn1, ColumnSortOrder.Ascending)});
            this.m_ActionPlanView.CustomDrawCell += new RowCellCustomDrawEventHandler(this.m_MessagesView_CustomDrawCell);
            this.m_ActionPlanView.CustomDrawGroupRow += new RowObjectCustomDrawEventHandler(this.m_MessagesView_CustomDrawGroupRow);
            this.m_ActionPlanView.GroupRowCollapsing += new RowAllowEventHandler(this.m_MessagesView_GroupRowCollapsing);
            // 
            // gridColumn1
            // 
            this.gridColumn1.Caption = "Action";
            this.gridColumn1.FieldName = "ActionTypeGroupSortingForDevExpress";
            this.gridColumn1.Name = "gridColumn1";
            this.gridColumn1.SortMode = ColumnSortMode.Custom;
            this.gridColumn1.Visible = true;
            this.gridColumn1.VisibleIndex = 0;
            // 
            // gridColumn3
            // 
            this.gridColumn3.Caption = "Stage";
            this.gridColumn3.FieldName = "ActionSummary";
            this.gridColumn3.Name = "gridColumn3";
            this.gridColumn3.SortMode = ColumnSortMode.Custom;
            this.gridColumn3.Visible = true;
            this.gridColumn3.VisibleIndex = 0;
            this.gridColumn3.Width = 750;
            // 
            // xtraTabPage2
            // 
            this.xtraTabPage2.Controls.Add(this.label4);
            this.xtraTabPage2.Controls.Add(this.m_WarningsGrid);
            this.xtraTabPage2.Name = "xtraTabPage2";
            this.xtraTabPage2.Size = new Size(562, 299);
            this.xtraTabPage2.Text = "Comments";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(6, 13);
            this.label4.Name = "label4";
            this.label4.Size = new Size(328, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "Critical Warnings must be corrected before you generate the data.";
            // 
            // m_WarningsGrid
            // 
            this.m_WarningsGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_WarningsGrid.AutoSize = true;
            this.m_WarningsGrid.Location = new Point(3, 41);
            this.m_WarningsGrid.Messages = null;
            this.m_WarningsGrid.Name = "m_WarningsGrid";
            this.m_WarningsGrid.Size = new Size(556, 257);
            this.m_WarningsGrid.TabIndex = 0;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = ((Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new Point(234, 14);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new Size(16, 16);
            this.pictureBox3.TabIndex = 11;
            this.pictureBox3.TabStop = false;
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = ((Image)(resources.GetObject("pictureBox4.Image")));
            this.pictureBox4.Location = new Point(152, 14);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new Size(16, 16);
            this.pictureBox4.TabIndex = 10;
            this.pictureBox4.TabStop = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Tahoma", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.label2.ForeColor = SystemColors.ControlText;
            this.label2.Location = new Point(255, 12);
            this.label2.Name = "label2";
            this.label2.Size = new Size(125, 18);
            this.label2.TabIndex = 9;
            this.label2.Text = "Database Name";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new Font("Tahoma", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.label3.ForeColor = SystemColors.ControlText;
            this.label3.Location = new Point(172, 12);
            this.label3.Name = "label3";
            this.label3.Size = new Size(59, 18);
            this.label3.TabIndex = 8;
            this.label3.Text = "Server";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.label1.Location = new Point(13, 11);
            this.label1.Name = "label1";
            this.label1.Size = new Size(134, 18);
            this.label1.TabIndex = 12;
            this.label1.Text = "Target database:";
            // 
            // m_ShowGenerationReport
            // 
            this.m_ShowGenerationReport.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.m_ShowGenerationReport.AutoSize = true;
            this.m_ShowGenerationReport.Location = new Point(16, 381);
            this.m_ShowGenerationReport.Name = "m_ShowGenerationReport";
            this.m_ShowGenerationReport.Size = new Size(209, 17);
            this.m_ShowGenerationReport.TabIndex = 13;
            this.m_ShowGenerationReport.Text = "Show generation report on completion";
            this.m_ShowGenerationReport.UseVisualStyleBackColor = true;
            this.m_ShowGenerationReport.CheckedChanged += new EventHandler(this.m_ShowGenerationReport_CheckedChanged);
            // 
            // DataPopulationSummary
            // 
            this.AcceptButton = this.m_ButtonGenerateData;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.m_Close;
            this.ClientSize = new Size(596, 414);
            this.Controls.Add(this.m_ShowGenerationReport);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.pictureBox4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.xtraTabControl1);
            this.Controls.Add(this.m_Close);
            this.Controls.Add(this.m_ButtonGenerateData);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(547, 423);
            this.Name = "DataPopulationSummary";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Show;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Data Population Summary";
            this.Load += new EventHandler(this.OnLoadForm);
            this.HelpRequested += new HelpEventHandler(this.OnHelpRequested);
            ((ISupportInitialize)(this.xtraTabControl1)).EndInit();
            this.xtraTabControl1.ResumeLayout(false);
            this.xtraTabPage1.ResumeLayout(false);
            this.xtraTabPage1.PerformLayout();
            ((ISupportInitialize)(this.m_ActionPlanGrid)).EndInit();
            ((ISupportInitialize)(this.m_ActionPlanView)).EndInit();
            this.xtraTabPage2.ResumeLayout(false);
            this.xtraTabPage2.PerformLayout();
            ((ISupportInitialize)(this.pictureBox3)).EndInit();
            ((ISupportInitialize)(this.pictureBox4)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
