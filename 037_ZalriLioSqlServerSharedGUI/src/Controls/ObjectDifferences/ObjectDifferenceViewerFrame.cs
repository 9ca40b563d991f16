/*
 * A WinForms control that shows two compared objects as a header strip. Each side gets an
 * owner-qualified name and an object type icon, with a sync-direction arrow between them. Below
 * sit a hidden line-differences strip and a fill panel with a centred message label. Derived
 * frames call Populate with a difference row. A SynchronizationDirectionChanged message reaches
 * OnNext, which repopulates from the stored DifferenceRow or just redraws the arrow. The arrow
 * double-click and the context menu item both run the project service's switch-direction command
 * while EnableSwitchSyncDirection is true.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Interfaces.HelpTextService;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.DalbeBex.Engine.Facts;
using ZalriLio.Shared.Controls.UI;
using ZalriLio.SqlServer.SharedGUI.Model.ObjectTypes;
using DevExpress.XtraEditors;
using DevExpress.Utils;
using Ninject;
using ZalriLio.Honeycomb.Winforms;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.Honeycomb.Winforms.InteractiveHelp;
using ZalriLio.Honeycomb.Winforms.ScreenResolution;
using ZalriLio.SqlServer.SharedGUI.Events;

namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences
{
    /// <summary>
    /// The constructor is protected, so only derived frames create this control. The IListener
    /// interface is what routes direction-change messages into OnNext.
    /// </summary>
    public class ObjectDifferenceViewerFrame : UserControl, IListener<SynchronizationDirectionChanged>
    {
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.PanelControl m_CenterPanel;
        private System.Windows.Forms.Panel m_TopPanel;
        private ZalriLio.SQLToolsUI.Common.EllipseLabel m_SourceLabelRight;
        private System.Windows.Forms.PictureBox m_Arrow;
        private System.Windows.Forms.PictureBox m_SourceLeftBox;
        private System.Windows.Forms.PictureBox m_SourceRightBox;
        private ZalriLio.SQLToolsUI.Common.EllipseLabel m_SourceLabelLeft;
        private System.Windows.Forms.ImageList m_ShowLineDifferencesImageList;
        private System.Windows.Forms.Panel m_BottomBorder;
        private ZalriLio.Honeycomb.Winforms.InteractiveHelp.InteractiveHelpAnchor m_HelpAnchorObjectDifferences;
        private System.Windows.Forms.Panel m_HelpAnchorPanel;
        protected System.Windows.Forms.Panel m_LeftButtonPanel;
        private System.Windows.Forms.ContextMenu m_ContextMenu;
        private System.Windows.Forms.MenuItem m_SwitchSyncDirection;
        private DevExpress.Utils.DefaultToolTipController m_Tooltip;

        /// <summary>
        /// Filled by ObjectFactory.Inject in the constructor. It must be set before the arrow image
        /// is built or the switch command runs.
        /// </summary>
        [Inject, System.Reflection.Obfuscation(Exclude = true), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICurrentProjectService CurrentProjectService { get; set; }

        /// <summary>
        /// Read in the constructor right after injection to set the help anchor text, so injection
        /// has to provide it.
        /// </summary>
        [Inject, System.Reflection.Obfuscation(Exclude = true), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IHelpTextService HelpTextService { get; set; }

        [Inject, System.Reflection.Obfuscation(Exclude = true), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IFur Fur { get; set; }

        /// <summary>
        /// Only derived classes can set this, and Populate does not store it. If it stays null,
        /// OnNext refreshes only the arrow instead of repopulating the header.
        /// </summary>
        public IDifferenceRow DifferenceRow { get; protected set; }
        /// <summary>
        /// Runs from the top panel's context menu. It is gated by the same flag as the arrow
        /// double-click.
        /// </summary>
        private void SwitchSyncDirection_Click(Object sender, EventArgs e)
        {
            if (EnableSwitchSyncDirection)
            {
                CurrentProjectService.SwitchSynchronizationDirection.Execute(null);
            }
        }

        /// <summary>
        /// Order matters here. Injection runs before InitializeComponent and the help text lookup.
        /// GridMessageLabel and the panels exist only after InitializeComponent, so centring and
        /// resizing come after it.
        /// </summary>
        protected ObjectDifferenceViewerFrame()
        {
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.ContainerControl, true);

            ObjectFactory.Inject(this);
            
            InitializeComponent();
            
            m_HelpAnchorObjectDifferences.HelpText = HelpTextService.ObjectDifferences;
            m_HelpAnchorObjectDifferences.Click += HelpAnchorObjectDifferencesOnClick;
            HorizCenterMultipleDifferencesLabel();
            EnableSwitchSyncDirection = true;
            // Forces one layout pass so the left name label is sized from the designer widths
            // before any real resize event.
            OnResize(EventArgs.Empty);

            // Overrides the dark gray back colour that the designer assigns to the top panel.
            m_TopPanel.BackColor = HoneycombColors.Gray6;

            // Set default sizes and properties
            Dock = DockStyle.Fill;
            Location = new Point(0, 0);
            Margin = new Padding(2);
            MinimumFloatingSize = new Size(750, 200);
            Name = "m_ObjectDifferenceViewer";
            Size = new Size(715, 209);
            TabIndex = 0;
        }

        /// <summary>
        /// Counts clicks on the help anchor through the injected service, using an empty payload.
        /// </summary>
        private void HelpAnchorObjectDifferencesOnClick(object sender, EventArgs eventArgs)
        {
            Fur.ReportFeatureUsage(FeatureEventType.DifferencesPaneHelpClicked, new FurPayload());
        }

        public Size MinimumFloatingSize { get; set; }

        /// <summary>
        /// The attribute only informs the designer. The constructor sets the flag to true at
        /// runtime.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool EnableSwitchSyncDirection { get; set; }

        protected Panel RightButtonPanel { get; private set; }
        protected Panel LineDifferencesPanel { get; private set; }
        protected Label GridMessageLabel { get; private set; }
        protected PanelControl LineDifferencesBorder { get; private set; }
        
        protected DefaultToolTipController ToolTipController
        {
            get { return m_Tooltip; }
        }

        protected Panel SqlDiffsPanel { get; private set; }

        /// <summary>
        /// The setter recentres the label after changing its text. For example, a frame 806 wide
        /// and a label 200 wide give Left = (806 - 200) / 2 = 303.
        /// </summary>
        protected string GridMessageText
        {
            set
            {
                GridMessageLabel.Text = value;
                GridMessageLabel.Left = (Width - GridMessageLabel.Width)/2;
            }
            get { return GridMessageLabel.Text; }
        }

        /// <summary>
        /// A direction change alters both the arrow and which side's icon applies. With a row
        /// present, Populate redraws everything and hides the message label, since it passes false.
        /// </summary>
        public virtual void OnNext(SynchronizationDirectionChanged message)
        {
            if (DifferenceRow != null)
            {
                Populate(DifferenceRow, false);
            }
            else
            {
                HandleSyncDirection();
            }

            Refresh();
        }

        /// <summary>
        /// Sealed so derived frames cannot skip the label sizing. The left label fills from its own
        /// Left up to the start of the centred arrow panel. For example, a top panel of 806 and a
        /// centre panel of 66 give 370, and a label at Left 300 becomes 70 wide.
        /// </summary>
        protected sealed override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            int width = (m_TopPanel.Width - m_CenterPanel.Width) / 2;
            m_SourceLabelLeft.Width = width - m_SourceLabelLeft.Left;
            HorizCenterMultipleDifferencesLabel();
        }

        /// <summary>
        /// Marking the request handled stops the help request from bubbling on to parent controls.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
            
            hevent.Handled = true;
        }

        /// <summary>
        /// Uses integer division. A frame 806 wide with a label 20 wide gives Left = 403 - 10 =
        /// 393.
        /// </summary>
        private void HorizCenterMultipleDifferencesLabel()
        {
            int halfWidth = GridMessageLabel.Width / 2;
            GridMessageLabel.Left = Width / 2 - halfWidth;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            if (Visible)
            {
                MainForm_SystemColorsChanged(null, EventArgs.Empty);
            }

            base.OnVisibleChanged(e);
        }

        public void MainForm_SystemColorsChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Virtual so derived frames can react to direction changes. The project service supplies
        /// the image, which is scaled for the current DPI.
        /// </summary>
        protected virtual void HandleSyncDirection()
        {
            m_Arrow.Image = DpiConversions.Scale(CurrentProjectService.GetArrowImage(ArrowImageSize.Large));
        }

        /// <summary>
        /// When a side is missing, its icon box shows the other side's type icon, so both boxes
        /// still show the object's type and that side's text reads "Does not exist". A present side
        /// shows owner plus name, so "dbo" and "Orders" become "dbo.Orders", and an empty owner
        /// leaves just the name. A null row clears both labels and icons but leaves arrow
        /// visibility unchanged.
        /// </summary>
        protected virtual void Populate(IDifferenceRow difference, bool showMessage)
        {
            HandleSyncDirection();
            if (difference != null)
            {
                // The arrow is hidden only when neither side exists.
                m_Arrow.Visible = (difference.LExists || difference.RExists);

                string leftDisplayName;
                string rightDisplayName;
                const string DoesNotExist = "Does not exist";
                string ownerLeft;
                string ownerRight;

                if (!difference.LExists)
                {
                    ownerLeft = string.Empty;
                    leftDisplayName = DoesNotExist;
                    m_SourceLeftBox.Image = ObjectTypeDescription.GetRightDescription(difference).WhiteImage;
                }
                else
                {
                    m_SourceLeftBox.Image = ObjectTypeDescription.GetLeftDescription(difference).WhiteImage;
                    if (!string.IsNullOrEmpty(difference.LOwner))
                        ownerLeft = difference.LOwner + ".";
                    else
                        ownerLeft = string.Empty;

                    leftDisplayName = difference.LName;
                }

                if (!difference.RExists)
                {
                    ownerRight = string.Empty;
                    rightDisplayName = DoesNotExist;
                    m_SourceRightBox.Image = ObjectTypeDescription.GetLeftDescription(difference).WhiteImage;
                }
                else
                {
                    m_SourceRightBox.Image = ObjectTypeDescription.GetRightDescription(difference).WhiteImage;
                    if (!string.IsNullOrEmpty(difference.ROwner))
                        ownerRight = difference.ROwner + ".";
                    else
                        ownerRight = string.Empty;

                    rightDisplayName = difference.RName;
                }

                m_SourceLabelLeft.Text = string.Format("{0}{1}", ownerLeft, leftDisplayName);
                m_SourceLabelRight.Text = string.Format("{0}{1}", ownerRight, rightDisplayName);

                // The labels trim with path ellipsis, so the tooltips carry the full text. The
                // tooltip controller keeps each tip visible for up to 60000 ms.
                m_Tooltip.SetToolTip(m_SourceLabelLeft, m_SourceLabelLeft.Text);
                m_Tooltip.SetToolTip(m_SourceLabelRight, m_SourceLabelRight.Text);
            }
            else
            {
                m_SourceLabelLeft.Text = string.Empty;
                m_SourceLabelRight.Text = string.Empty;
                m_SourceLeftBox.Image = null;
                m_SourceRightBox.Image = null;
            }

            GridMessageLabel.Visible = showMessage;
        }

        /// <summary>
        /// Does the same thing as the context menu item, including the EnableSwitchSyncDirection
        /// guard.
        /// </summary>
        private void Arrow_DoubleClick(Object sender, EventArgs e)
        {
            if (EnableSwitchSyncDirection)
            {
                CurrentProjectService.SwitchSynchronizationDirection.Execute(null);
            }
        }

        /// <summary>
        /// The components container owns the image list and the tooltip controller created in
        /// InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docked controls are added in reverse order. The top panel therefore claims the top edge
        /// first, then the hidden line-differences panel, then the 2-pixel border, and
        /// SqlDiffsPanel fills the rest. SqlDiffsPanel holds the message label.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resource = new System.ComponentModel.ComponentResourceManager(typeof(ObjectDifferenceViewerFrame));
            m_TopPanel = new System.Windows.Forms.Panel();
            m_ContextMenu = new System.Windows.Forms.ContextMenu();
            m_SwitchSyncDirection = new System.Windows.Forms.MenuItem();
            m_SourceLabelRight = new ZalriLio.SQLToolsUI.Common.EllipseLabel();
            m_CenterPanel = new DevExpress.XtraEditors.PanelControl();
            m_Arrow = new System.Windows.Forms.PictureBox();
            m_SourceLeftBox = new System.Windows.Forms.PictureBox();
            m_SourceRightBox = new System.Windows.Forms.PictureBox();
            m_SourceLabelLeft = new ZalriLio.SQLToolsUI.Common.EllipseLabel();
            m_LeftButtonPanel = new System.Windows.Forms.Panel();
            RightButtonPanel = new System.Windows.Forms.Panel();
            m_HelpAnchorPanel = new System.Windows.Forms.Panel();
            m_HelpAnchorObjectDifferences = new ZalriLio.Honeycomb.Winforms.InteractiveHelp.InteractiveHelpAnchor();
            m_BottomBorder = new System.Windows.Forms.Panel();
            m_ShowLineDifferencesImageList = new System.Windows.Forms.ImageList(components);
            LineDifferencesBorder = new DevExpress.XtraEditors.PanelControl();
            GridMessageLabel = new System.Windows.Forms.Label();
            SqlDiffsPanel = new System.Windows.Forms.Panel();
            LineDifferencesPanel = new System.Windows.Forms.Panel();
            m_Tooltip = new DevExpress.Utils.DefaultToolTipController(components);
            m_TopPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_CenterPanel)).BeginInit();
            m_CenterPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_Arrow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_SourceLeftBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_SourceRightBox)).BeginInit();
            m_HelpAnchorPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(LineDifferencesBorder)).BeginInit();
            SqlDiffsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_TopPanel
            // 
            this.m_Tooltip.SetAllowHtmlText(this.m_TopPanel, DevExpress.Utils.DefaultBoolean.Default);
            this.m_TopPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(69)))), ((int)(((byte)(69)))));
            this.m_TopPanel.ContextMenu = this.m_ContextMenu;
            this.m_TopPanel.Controls.Add(this.RightButtonPanel);
            this.m_TopPanel.Controls.Add(this.m_HelpAnchorPanel);
            this.m_TopPanel.Controls.Add(this.m_SourceLabelRight);
            this.m_TopPanel.Controls.Add(this.m_CenterPanel);
            this.m_TopPanel.Controls.Add(this.m_SourceLabelLeft);
            this.m_TopPanel.Controls.Add(this.m_LeftButtonPanel);
            this.m_TopPanel.Controls.Add(this.m_BottomBorder);
            this.m_TopPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_TopPanel.Location = new System.Drawing.Point(0, 0);
            this.m_TopPanel.Margin = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.m_TopPanel.Name = "m_TopPanel";
            this.m_TopPanel.Size = new System.Drawing.Size(806, 33);
            this.m_TopPanel.TabIndex = 0;
            // 
            // m_ContextMenu
            // 
            this.m_ContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_SwitchSyncDirection});
            // 
            // m_SwitchSyncDirection
            // 
            this.m_SwitchSyncDirection.Index = 0;
            this.m_SwitchSyncDirection.Text = "Switch deployment direction (CTRL+D)";
            this.m_SwitchSyncDirection.Click += new System.EventHandler(this.SwitchSyncDirection_Click);
            // 
            // m_SourceLabelRight
            // 
            this.m_Tooltip.SetAllowHtmlText(this.m_SourceLabelRight, DevExpress.Utils.DefaultBoolean.Default);
            this.m_SourceLabelRight.AutoEllipsis = true;
            this.m_SourceLabelRight.BackColor = System.Drawing.Color.Transparent;
            this.m_SourceLabelRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SourceLabelRight.ForeColor = System.Drawing.Color.White;
            this.m_SourceLabelRight.Location = new System.Drawing.Point(457, 0);
            this.m_SourceLabelRight.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.m_SourceLabelRight.Name = "m_SourceLabelRight";
            this.m_SourceLabelRight.Size = new System.Drawing.Size(63, 32);
            this.m_SourceLabelRight.TabIndex = 5;
            this.m_SourceLabelRight.Text = "DB2";
            this.m_SourceLabelRight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_SourceLabelRight.Trimming = System.Drawing.StringTrimming.EllipsisPath;
            // 
            // m_CenterPanel
            // 
            this.m_Tooltip.SetAllowHtmlText(this.m_CenterPanel, DevExpress.Utils.DefaultBoolean.Default);
            this.m_CenterPanel.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.m_CenterPanel.Appearance.Options.UseBackColor = true;
            this.m_CenterPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_CenterPanel.Controls.Add(this.m_Arrow);
            this.m_CenterPanel.Controls.Add(this.m_SourceLeftBox);
            this.m_CenterPanel.Controls.Add(this.m_SourceRightBox);
            this.m_CenterPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_CenterPanel.Location = new System.Drawing.Point(391, 0);
            this.m_CenterPanel.Margin = new System.Windows.Forms.Padding(2);
            this.m_CenterPanel.Name = "m_CenterPanel";
            this.m_CenterPanel.Size = new System.Drawing.Size(66, 32);
            this.m_CenterPanel.TabIndex = 4;
            // 
            // m_Arrow
            // 
            this.m_Tooltip.SetAllowHtmlText(this.m_Arrow, DevExpress.Utils.DefaultBoolean.Default);
            this.m_Arrow.BackColor = System.Drawing.Color.Transparent;
            this.m_Arrow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Arrow.Location = new System.Drawing.Point(22, 0);
            this.m_Arrow.Margin = new System.Windows.Forms.Padding(2);
            this.m_Arrow.Name = "m_Arrow";
            this.m_Arrow.Size = new System.Drawing.Size(22, 32);
            this.m_Arrow.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_Arrow.TabIndex = 3;
            this.m_Arrow.TabStop = false;
            this.m_Arrow.DoubleClick += new System.EventHandler(this.Arrow_DoubleClick);
            // 
            // m_SourceLeftBox
            // 
            this.m_Tooltip.SetAllowHtmlText(this.m_SourceLeftBox, DevExpress.Utils.DefaultBoolean.Default);
            this.m_SourceLeftBox.BackColor = System.Drawing.Color.Transparent;
            this.m_SourceLeftBox.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_SourceLeftBox.Location = new System.Drawing.Point(0, 0);
            this.m_SourceLeftBox.Margin = new System.Windows.Forms.Padding(2);
            this.m_SourceLeftBox.Name = "m_SourceLeftBox";
            this.m_SourceLeftBox.Size = new System.Drawing.Size(22, 32);
            this.m_SourceLeftBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_SourceLeftBox.TabIndex = 2;
            this.m_SourceLeftBox.TabStop = false;
            // 
            // m_SourceRightBox
            // 
            this.m_Tooltip.SetAllowHtmlText(this.m_SourceRightBox, DevExpress.Utils.DefaultBoolean.Default);
            this.m_SourceRightBox.BackColor = System.Drawing.Color.Transparent;
            this.m_SourceRightBox.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_SourceRightBox.Location = new System.Drawing.Point(44, 0);
            this.m_SourceRightBox.Margin = new System.Windows.Forms.Padding(2);
            this.m_SourceRightBox.Name = "m_SourceRightBox";
            this.m_SourceRightBox.Size = new System.Drawing.Size(22, 32);
            this.m_SourceRightBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_SourceRightBox.TabIndex = 1;
            this.m_SourceRightBox.TabStop = false;
            // 
            // m_SourceLabelLeft
            // 
            this.m_Tooltip.SetAllowHtmlText(this.m_SourceLabelLeft, DevExpress.Utils.DefaultBoolean.Default);
            this.m_SourceLabelLeft.AutoEllipsis = true;
            this.m_SourceLabelLeft.BackColor = System.Drawing.Color.Transparent;
            this.m_SourceLabelLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_SourceLabelLeft.ForeColor = System.Drawing.Color.White;
            this.m_SourceLabelLeft.Location = new System.Drawing.Point(300, 0);
            this.m_SourceLabelLeft.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.m_SourceLabelLeft.Name = "m_SourceLabelLeft";
            this.m_SourceLabelLeft.Size = new System.Drawing.Size(91, 32);
            this.m_SourceLabelLeft.TabIndex = 3;
            this.m_SourceLabelLeft.Text = "DB1";
            this.m_SourceLabelLeft.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_SourceLabelLeft.Trimming = System.Drawing.StringTrimming.EllipsisPath;
            // 
            // m_LeftButtonPanel
            // 
            this.m_Tooltip.SetAllowHtmlText(this.m_LeftButtonPanel, DevExpress.Utils.DefaultBoolean.Default);
            this.m_LeftButtonPanel.Dock = System.Windows.Forms.DockStyle.Left;
            // 
            // RightButtonPanel
            // 
            this.m_Tooltip.SetAllowHtmlText(this.RightButtonPanel, DevExpress.Utils.DefaultBoolean.Default);
            this.RightButtonPanel.BackColor = System.Drawing.Color.Transparent;
            this.RightButtonPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.RightButtonPanel.Location = new System.Drawing.Point(0, 0);
            this.RightButtonPanel.Margin = new System.Windows.Forms.Padding(0);
            this.RightButtonPanel.Name = "RightButtonPanel";
            this.RightButtonPanel.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.RightButtonPanel.TabIndex = 0;
            // 
            // m_HelpAnchorPanel
            // 
            this.m_Tooltip.SetAllowHtmlText(this.m_HelpAnchorPanel, DevExpress.Utils.DefaultBoolean.Default);
            this.m_HelpAnchorPanel.BackColor = System.Drawing.Color.Transparent;
            this.m_HelpAnchorPanel.Controls.Add(this.m_HelpAnchorObjectDifferences);
            this.m_HelpAnchorPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_HelpAnchorPanel.Name = "m_HelpAnchorPanel";
            this.m_HelpAnchorPanel.Size = new System.Drawing.Size(21, 32);
            this.m_HelpAnchorPanel.TabIndex = 9;
            // 
            // m_HelpAnchorObjectDifferences
            // 
            this.m_Tooltip.SetAllowHtmlText(this.m_HelpAnchorObjectDifferences, DevExpress.Utils.DefaultBoolean.Default);
            this.m_HelpAnchorObjectDifferences.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_HelpAnchorObjectDifferences.BackColor = System.Drawing.Color.Transparent;
            this.m_HelpAnchorObjectDifferences.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_HelpAnchorObjectDifferences.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_HelpAnchorObjectDifferences.HelpSource = null;
            this.m_HelpAnchorObjectDifferences.Location = new System.Drawing.Point(3, 8);
            this.m_HelpAnchorObjectDifferences.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
            this.m_HelpAnchorObjectDifferences.MaximumSize = new System.Drawing.Size(16, 16);
            this.m_HelpAnchorObjectDifferences.MinimumSize = new System.Drawing.Size(16, 16);
            this.m_HelpAnchorObjectDifferences.Name = "m_HelpAnchorObjectDifferences";
            this.m_HelpAnchorObjectDifferences.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
            this.m_HelpAnchorObjectDifferences.Size = new System.Drawing.Size(16, 16);
            this.m_HelpAnchorObjectDifferences.TabIndex = 3;
            // 
            // m_BottomBorder
            // 
            this.m_Tooltip.SetAllowHtmlText(this.m_BottomBorder, DevExpress.Utils.DefaultBoolean.Default);
            this.m_BottomBorder.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.m_BottomBorder.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_BottomBorder.Location = new System.Drawing.Point(0, 32);
            this.m_BottomBorder.Name = "m_BottomBorder";
            this.m_BottomBorder.Size = new System.Drawing.Size(806, 1);
            this.m_BottomBorder.TabIndex = 10;
            // 
            // m_ShowLineDifferencesImageList
            // 
            this.m_ShowLineDifferencesImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resource.GetObject("m_ShowLineDifferencesImageList.ImageStream")));
            this.m_ShowLineDifferencesImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_ShowLineDifferencesImageList.Images.SetKeyName(0, "LineDifferenceLeftToRight.png");
            this.m_ShowLineDifferencesImageList.Images.SetKeyName(1, "LineDifferenceRightToLeft.png");
            // 
            // LineDifferencesBorder
            // 
            this.m_Tooltip.SetAllowHtmlText(this.LineDifferencesBorder, DevExpress.Utils.DefaultBoolean.Default);
            this.LineDifferencesBorder.Appearance.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.LineDifferencesBorder.Appearance.BackColor2 = System.Drawing.SystemColors.ControlDark;
            this.LineDifferencesBorder.Appearance.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.LineDifferencesBorder.Appearance.Options.UseBackColor = true;
            this.LineDifferencesBorder.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.LineDifferencesBorder.Dock = System.Windows.Forms.DockStyle.Top;
            this.LineDifferencesBorder.Location = new System.Drawing.Point(0, 70);
            this.LineDifferencesBorder.Margin = new System.Windows.Forms.Padding(2);
            this.LineDifferencesBorder.Name = "LineDifferencesBorder";
            this.LineDifferencesBorder.Size = new System.Drawing.Size(806, 2);
            this.LineDifferencesBorder.TabIndex = 5;
            // 
            // GridMessageLabel
            // 
            this.m_Tooltip.SetAllowHtmlText(this.GridMessageLabel, DevExpress.Utils.DefaultBoolean.Default);
            this.GridMessageLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.GridMessageLabel.AutoSize = true;
            this.GridMessageLabel.ForeColor = System.Drawing.SystemColors.WindowText;
            this.GridMessageLabel.Location = new System.Drawing.Point(163, 141);
            this.GridMessageLabel.Name = "GridMessageLabel";
            this.GridMessageLabel.Padding = new System.Windows.Forms.Padding(10);
            this.GridMessageLabel.Size = new System.Drawing.Size(20, 33);
            this.GridMessageLabel.TabIndex = 6;
            this.GridMessageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SqlDiffsPanel
            // 
            this.m_Tooltip.SetAllowHtmlText(this.SqlDiffsPanel, DevExpress.Utils.DefaultBoolean.Default);
            this.SqlDiffsPanel.Controls.Add(this.GridMessageLabel);
            this.SqlDiffsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SqlDiffsPanel.Location = new System.Drawing.Point(0, 72);
            this.SqlDiffsPanel.Name = "SqlDiffsPanel";
            this.SqlDiffsPanel.Size = new System.Drawing.Size(806, 295);
            this.SqlDiffsPanel.TabIndex = 9;
            // 
            // LineDifferencesPanel
            // 
            this.m_Tooltip.SetAllowHtmlText(this.LineDifferencesPanel, DevExpress.Utils.DefaultBoolean.Default);
            this.LineDifferencesPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.LineDifferencesPanel.Location = new System.Drawing.Point(0, 33);
            this.LineDifferencesPanel.Margin = new System.Windows.Forms.Padding(4);
            this.LineDifferencesPanel.Name = "LineDifferencesPanel";
            this.LineDifferencesPanel.Size = new System.Drawing.Size(806, 37);
            this.LineDifferencesPanel.TabIndex = 1;
            this.LineDifferencesPanel.Visible = false;
            // 
            // m_Tooltip
            // 
            this.m_Tooltip.DefaultController.AutoPopDelay = 60000;
            this.m_Tooltip.DefaultController.ToolTipType = DevExpress.Utils.ToolTipType.Standard;
            // 
            // ObjectDifferenceViewerFrame
            // 
            this.m_Tooltip.SetAllowHtmlText(this, DevExpress.Utils.DefaultBoolean.Default);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.SqlDiffsPanel);
            this.Controls.Add(this.LineDifferencesBorder);
            this.Controls.Add(this.LineDifferencesPanel);
            this.Controls.Add(this.m_TopPanel);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "ObjectDifferenceViewerFrame";
            this.Size = new System.Drawing.Size(806, 367);
            this.m_TopPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_CenterPanel)).EndInit();
            this.m_CenterPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_Arrow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SourceLeftBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SourceRightBox)).EndInit();
            this.m_HelpAnchorPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LineDifferencesBorder)).EndInit();
            this.SqlDiffsPanel.ResumeLayout(false);
            this.SqlDiffsPanel.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
