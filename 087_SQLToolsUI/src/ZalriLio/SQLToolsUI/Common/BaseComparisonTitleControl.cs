/*
 * Draws a title strip for a comparison of two data sources. The left and right halves show each
 * source's server and database names beside its image, a centre arrow shows the sync direction,
 * and a bottom strip paints a selected-of-total count with a help anchor after the text. The
 * constructor builds the child controls, adds the anchor and runs a subclass hook, then changes
 * the context menu and the filter area according to configuration. PopulateFromProject fills every
 * label and image from a project. Resize and SizeChanged recompute label widths and repaint the
 * gradient. SetFilterTopPanel must come before ShowFilterPanel, which dereferences the stored
 * filter panel, and SetCounts feeds the values that the bottom strip paints.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.Shared.SQL;
using ZalriLio.SQLToolsUI.Projects;
using System.Diagnostics;
using DevExpress.Utils;
using System.ComponentModel;

namespace ZalriLio.SQLToolsUI.Common
{
	/// <summary>
	/// Base for title controls; subclasses extend it through the InitializeOtherComponents,
	/// DoCustomAlignment and DoCustomPopulate hooks and reach its parts through the protected
	/// properties.
	/// </summary>
	public class BaseComparisonTitleControl: UserControl
	{
		#region Fields and enum
		/// <summary>
		/// Both data sources stay null until PopulateFromProject assigns them from the project.
		/// </summary>
		private IDataSource m_DataSource1;
		private IDataSource m_DataSource2;

		private IContainer components;

		/// <summary>
		/// Read once in the constructor and inserted into the sentence painted in the bottom strip.
		/// </summary>
		private readonly string m_DescriptiveSelectionItemName;

		private PanelControl m_TwoColorBackground;
		private PanelControl m_LeftPanel;
		private PanelControl m_FilterControlPanel;
		private PanelControl m_CenterPanel;
		private EllipseLabel m_Server1;
		private EllipseLabel m_Database1;
		private PictureBox m_Source1Box;
		private ContextMenu contextMenu;
		private MenuItem m_MenuSwitchDirection;
		private MenuItem m_MenuLaunchSyncWiz;
		private MenuItem m_MenuEditProject;
		/// <summary>
		/// Supplied by a subclass through SetFilterTopPanel and null before that, which is why the
		/// layout and paint code test it for null.
		/// </summary>
		private IFilterTopPanel m_FilterTopPanel;
		private TableLayoutPanel m_LayoutPanel;
		private PanelControl m_RightPanelLayoutPanel;
		private EllipseLabel m_Server2Layout;
		private EllipseLabel m_Database2Layout;
		private PictureBox m_Source2BoxLayout;
		private PictureBox m_DirectionArrowPicture;
		private Label m_ObjectsExcludedLabel;
		private Panel m_PanelBackground;
		private FlowLayoutPanel m_FilterCountPanel;
		private Label m_ObjectCountLabel;
		/// <summary>
		/// Cached by SetCounts and read only by m_PanelBackground_Paint.
		/// </summary>
		private int m_CountOfSelectedObjects;
		private int m_TotalObjectsInList;
		/// <summary>
		/// Holds the enum default until PopulateFromProject runs, and selects both the gradient
		/// colours and the arrow image.
		/// </summary>
		private UISyncDirection m_direction;
		private ContextMenuStrip contextMenuStrip1;
		private DefaultToolTipController m_ToolTipController;
		private ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor m_AnchorSyncMessage;

		protected DevExpress.XtraEditors.PanelControl LeftPanel
		{
			get { return m_LeftPanel; }
		}

		protected DevExpress.XtraEditors.PanelControl RightPanel
		{
			get { return m_RightPanelLayoutPanel; }
		}

		protected DefaultToolTipController TooltipController { get { return m_ToolTipController; } }

		protected IDataSource DataSource1 { get { return m_DataSource1; } }
		protected IDataSource DataSource2 { get { return m_DataSource2; } }

		protected EllipseLabel Server1 { get { return m_Server1; } }
		protected EllipseLabel Server2 { get { return m_Server2Layout; } }
		protected EllipseLabel Database1 { get { return m_Database1; } }
		protected EllipseLabel Database2 { get { return m_Database2Layout; } }

		#endregion

		#region Constructor/initialisation

		protected BaseComparisonTitleControl()
		{
			// InitializeComponent must run first, because InitializeAnchor adds the anchor to
			// m_PanelBackground, which InitializeComponent creates.
			InitializeComponent();
			InitializeAnchor();
			// This virtual call runs a subclass override before the subclass constructor body has
			// run.
			InitializeOtherComponents();

			if (ApplicationConfiguration.SavedApplicationOptions.IsPartnerProgramValid)
			{
				MenuItem partnerProgramMenu = new MenuItem(string.Format("&Launch {0}", ApplicationConfiguration.PartnerProgram.DescriptiveName));
				// The designer adds three items at indexes 0 to 2 and the separator takes index 3,
				// so the partner item lands at index 4, the end of the menu.
				partnerProgramMenu.Index = 4;
				partnerProgramMenu.Click += new EventHandler(OnLinkToPartnerProgram);
				this.contextMenu.MenuItems.AddRange(new MenuItem[] {
					new MenuItem("-"),
					partnerProgramMenu
				});

			}

			if (ApplicationConfiguration.ComponentSettings.UseFilterPanels)
			{
				if (SystemInformation.HighContrast)
				{
					// In high-contrast mode the filter area grows from its designer width of 245
					// to 295 while keeping its height.
					m_FilterControlPanel.Size = new System.Drawing.Size(295, m_FilterControlPanel.Size.Height);
				}
				m_FilterCountPanel.Paint += new PaintEventHandler(m_FilterCountPanel_Paint);
			}
			else
			{
				m_FilterControlPanel.Visible = false;
				m_FilterCountPanel.Visible = false;
				m_LeftPanel.SuspendLayout();
				// Removing the docked filter area from the left panel stops it taking space there,
				// so the left labels can use the full width.
				m_LeftPanel.Controls.Remove(m_FilterControlPanel);
				m_LeftPanel.ResumeLayout(true);
			}
			m_DescriptiveSelectionItemName = ApplicationConfiguration.ComponentSettings.DescriptiveSelectionItemName;

			//We're a real pain about flicker.
			this.DoubleBuffered = true;
		}

		private static void OnLinkToPartnerProgram(object sender, EventArgs e)
		{
			// The project passed on is null when no controller exists.
			IProject project = ApplicationConfiguration.Controller != null ? ApplicationConfiguration.Controller.Project : null;
			AppCommands.LaunchPartnerProgram(project);
		}

		protected virtual void InitializeOtherComponents()
		{

		}

		protected override bool ProcessTabKey(bool forward)
		{
			//This method is overridden to allow the filter control panel to participate in the tab-order of 
			//controls in this UserControl.
			//Conceptually, I would like to use the "Dock" property for these controls, but it is a bit tough
			//to implement when they need to switch size.

			bool result = base.ProcessTabKey(forward);
			if (result)
			{
				if (this.ActiveControl == m_FilterTopPanel)
				{
					// When tabbing lands on the filter panel, the key is handed to that panel so
					// its own inner controls are visited in turn.
					return m_FilterTopPanel.ProcessTabKey(forward);
				}
			}
			return result;
		}

		#endregion

		#region Visual alignment code

		private void InitializeAnchor()
		{
			m_AnchorSyncMessage = new ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor();
			// 
			// m_AnchorSyncMessage
			// 
			this.m_AnchorSyncMessage.Cursor = System.Windows.Forms.Cursors.Hand;
			this.m_AnchorSyncMessage.Location = new System.Drawing.Point(4, 7);
			this.m_AnchorSyncMessage.Margin = new System.Windows.Forms.Padding(0);
			this.m_AnchorSyncMessage.MaximumSize = new System.Drawing.Size(16, 16);
			this.m_AnchorSyncMessage.MinimumSize = new System.Drawing.Size(16, 16);
			this.m_AnchorSyncMessage.Name = "m_AnchorSyncMessage";
			this.m_AnchorSyncMessage.Size = new System.Drawing.Size(16, 16);
			this.m_AnchorSyncMessage.TabIndex = 13;
			this.m_AnchorSyncMessage.HelpText = ApplicationConfiguration.Help.HelpText_ComparisonTitle_SyncObjectSelected;
			this.m_AnchorSyncMessage.TabStop = true;
			this.m_PanelBackground.Controls.Add(m_AnchorSyncMessage);

		}

		/// <summary>
		/// Layout is recalculated here after each size change, and ShowFilterPanel calls this
		/// method directly when the filter panel is attached.
		/// </summary>
		private void BaseComparisonTitleControl_SizeChanged(object sender, EventArgs e)
		{
			//NB: at this point in time, appearance is nothing if not arcane. Beware.

			bool filterPanelVisible = m_FilterTopPanel != null && m_FilterTopPanel.Parent == m_FilterControlPanel;

			//Compute the position and width of each block of text;
			//these are relative to the right-most edges of the
			//pictures they appear next to.
			m_Server1.Left = filterPanelVisible ? (m_FilterControlPanel.Right) : 5;
			// The left labels run from the filter area's right edge, or 5 px when no filter panel
			// is shown, up to the source 1 image; for example Right 245 and image Left 400 give
			// Width 155 and TrimWidth 150.
			m_Server1.Width = m_Source1Box.Left - m_Server1.Left;
			m_Server1.TrimWidth = m_Server1.Width - 5;
			// Indents the excluded label so it lines up with the filter drop-down, 7 px to its
			// left; the margin is 0 when no filter panel is shown.
			m_ObjectsExcludedLabel.Margin = new System.Windows.Forms.Padding(!filterPanelVisible ? 0 : m_FilterTopPanel == null ? 0 : (this.m_FilterTopPanel.DropDownLeftPos - 7), 0, 0, 0);
			m_Database1.Left = filterPanelVisible ? (m_FilterControlPanel.Right) : 5;
			m_Database1.Width = m_Source1Box.Left - m_Database1.Left;
			m_Database1.TrimWidth = m_Database1.Width - 5;

			// The right-hand labels start 5 px past the source 2 image.
			m_Server2Layout.Left = m_Source2BoxLayout.Right + 5;
			m_Server2Layout.Width = this.Right - 5 - m_RightPanelLayoutPanel.Left;
			m_Server2Layout.TrimWidth = m_Server2Layout.Width - 5;
			m_Database2Layout.Left = m_Source2BoxLayout.Right + 5;
			m_Database2Layout.Width = this.Right - 5 - m_RightPanelLayoutPanel.Left;
			m_Database2Layout.TrimWidth = m_Database2Layout.Width - 5;

			// Runs after the base positions are set, so a subclass can override any of them.
			DoCustomAlignment();
		}

		protected virtual void DoCustomAlignment()
		{
		}

		private void BaseComparisonTitleControl_Resize(object sender, EventArgs e)
		{
			//Refresh the gradient background, and cause the control to be redrawn.
			m_LeftPanel.Width = this.Width / 2 - 32;
			// Only refreshes tooltips; it does not size anything.
			AutoSizeElements();
			m_TwoColorBackground.Refresh();
		}

		private void m_TwoColorBackground_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.SetClip(e.ClipRectangle);
			ColorPair cp = ApplicationConfiguration.Colors.GetGradedBackgroundColor(m_direction);

			// The blended version is used only when the filter panel is shown, that is, when it is
			// hosted in the filter area.
			if (ApplicationConfiguration.ComponentSettings.UseFilterPanels && m_FilterTopPanel != null && m_FilterTopPanel.Parent == m_FilterControlPanel)
			{
				//Draw a gradient background to the right of the filter panel
				Rectangle rect = new Rectangle(m_FilterControlPanel.Width - 1, 0, m_TwoColorBackground.Width - (m_FilterControlPanel.Width - 1), m_TwoColorBackground.Height);
				using (LinearGradientBrush lg = new LinearGradientBrush(rect, Color.Black, Color.Black, LinearGradientMode.Horizontal))
				{
					ColorBlend cb = new ColorBlend();
					if (m_direction == UISyncDirection.From2To1)
					{
						// For From2To1, the white stop and Color1 stop sit at 4% and 15% of the
						// width instead of 10% and 30%, so the pale band stays narrower.
						cb.Positions = new float[] { 0.0f, 0.04f, 0.15f, 1.0f };
						cb.Colors = new Color[] 
							{
								ApplicationConfiguration.Colors.FilterPanelBackground,
								ApplicationConfiguration.Colors.WhiteColor, 
								cp.m_Color1, 
								cp.m_Color2 
							};
					}
					else
					{
						cb.Positions = new float[] { 0.0f, 0.1f, 0.3f, 1.0f };
						cb.Colors = new Color[] 
							{
								ApplicationConfiguration.Colors.FilterPanelBackground,
								ApplicationConfiguration.Colors.WhiteColor, 
								cp.m_Color1, 
								cp.m_Color2 
							};
					}

					lg.InterpolationColors = cb;

					e.Graphics.FillRectangle(lg, rect);
				}
			}
			else
			{
				Color c1 = cp.m_Color1;
				Color c2 = cp.m_Color2;

				using (LinearGradientBrush lg2 = new LinearGradientBrush(m_TwoColorBackground.ClientRectangle, c1, c2, LinearGradientMode.Horizontal))
				{
					Blend blend = new Blend(3);
					// Blend factors give the share of the end colour, so this runs from Color2 at
					// the left edge, through an even mix at 60% of the width, to Color1 at the
					// right edge.
					blend.Factors = new float[] { 1.0f, 0.5f, 0.0f };
					blend.Positions = new float[] { 0.0f, 0.6f, 1.0f };
					lg2.Blend = blend;
					e.Graphics.FillRectangle(lg2, m_TwoColorBackground.ClientRectangle);
				}
			}
			e.Graphics.ResetClip();
		}

		private void m_FilterControlPanel_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.SetClip(e.ClipRectangle);
			using (SolidBrush sb = new SolidBrush(ApplicationConfiguration.Colors.FilterPanelBackground))
			{
				// Attached to the filter panel's own Paint event by ShowFilterPanel and detached
				// again when the panel is hidden.
				e.Graphics.FillRectangle(sb, m_FilterTopPanel.ClientRectangle);
			}
			e.Graphics.ResetClip();
		}

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// components owns the tooltip controller and the context strip, so disposing it
				// releases both.
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		internal IFilterTopPanel GetFilterTopPanel()
		{
			return m_FilterTopPanel;
		}

		/// <summary>
		/// Should only be called by subclasses...
		/// </summary>
		internal void SetFilterTopPanel(IFilterTopPanel filterTopPanel)
		{
			m_FilterTopPanel = filterTopPanel;
			// When the saved options say the full filter panel is not visible, the compact version
			// is docked into the title at once; otherwise nothing is attached here.
			if (!ApplicationConfiguration.SavedApplicationOptions.FilterPanelVisible) ShowFilterPanel(true);
		}

		internal void ShowFilterPanel(bool isSmall)
		{
			// Small mode hosts the filter panel inside the title, while large mode takes it out
			// and hides the filter area.
			if (isSmall)
			{
				m_FilterTopPanel.IsSmallControl = true;

				// The panel is added only while it has no parent, so repeated calls never attach
				// the paint handler twice. A panel already parented elsewhere is left where it is,
				// and the layout then treats it as not shown.
				if (m_FilterTopPanel.Parent == null)
				{
					this.m_FilterControlPanel.Controls.Add((Control)m_FilterTopPanel);
					m_FilterTopPanel.Paint += new PaintEventHandler(m_FilterControlPanel_Paint);
				}

				// Relayout is needed because filterPanelVisible has just changed.
				this.BaseComparisonTitleControl_SizeChanged(this, EventArgs.Empty);
				m_FilterControlPanel.Visible = true;
				m_FilterCountPanel.BackColor = ApplicationConfiguration.Colors.FilterPanelBackground;
			}
			else
			{
				m_FilterTopPanel.IsSmallControl = false;

				if (m_FilterTopPanel.Parent == m_FilterControlPanel)
				{
					// Removing a new delegate works because delegates compare equal by target and
					// method.
					m_FilterTopPanel.Paint -= new PaintEventHandler(m_FilterControlPanel_Paint);
					this.m_FilterControlPanel.Controls.Remove((Control)m_FilterTopPanel);
				}

				m_FilterControlPanel.Visible = false;
				m_FilterCountPanel.BackColor = Color.Transparent;
			}

			//Refresh so that the title panel, this panel and filter control
			//don't get drawn in an odd order.
			this.Refresh();
		}

		private static System.Drawing.Image GetImageForFirstProject(IProject p)
		{
			return DataSourcePainter.ImageForProject(p, DataSourceImageStyle.Size32, false);
		}

		private static System.Drawing.Image GetImageForSecondProject(IProject p)
		{
			// The final true selects the image for the second source, and false in the method
			// above selects the first.
			return DataSourcePainter.ImageForProject(p, DataSourceImageStyle.Size32, true);
		}

		private void m_DirectionArrowPicture_DoubleClick(object sender, EventArgs e)
		{
			// The arrow double-click and the first menu item both come here. This method does not
			// itself change m_direction or the arrow image.
			ApplicationConfiguration.ChangeSynchronizationDirection();
		}

		internal void PopulateFromProject(IProject project)
		{
			m_DataSource1 = project.DataSource1;
			m_DataSource2 = project.DataSource2;
			this.m_direction = project.Direction;
			// From2To1 shows the left arrow, and any other direction shows the right arrow.
			m_DirectionArrowPicture.Image = (m_direction == UISyncDirection.From2To1) ? ApplicationConfiguration.ImageRepository.LeftArrow48 : ApplicationConfiguration.ImageRepository.RightArrow48;

			this.m_Source1Box.Image = GetImageForFirstProject(project);
			this.m_Source2BoxLayout.Image = GetImageForSecondProject(project);

			// The labels must be filled before AutoSizeElements, which builds tooltips from their
			// Tag or Text.
			PopulateDatabaseAndServer(m_DataSource1, m_Server1, m_Database1);
			PopulateDatabaseAndServer(m_DataSource2, m_Server2Layout, m_Database2Layout);

			DoCustomPopulate(project);

			this.AutoSizeElements();

			this.Invalidate();
		}

		protected virtual void DoCustomPopulate(IProject p)
		{
		}

		/// <summary>
		/// The names of the server and database in the ComparisonTitleControl
		/// are retrieved from the DataSource given as an argument. It asks
		/// the PainterForDataSource to say what these names are; PainterObjects
		/// know how to turn data sources into 'human-readable' names.
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="server"></param>
		/// <param name="database"></param>
		private static void PopulateDatabaseAndServer(IDataSource ds, EllipseLabel server, EllipseLabel database)
		{
			DataSourcePainter p = ApplicationConfiguration.ProjectUtilities.PainterForDataSource(ds);


			server.Text = p.ServerText;
			// Tag holds the tooltip text that AutoSizeLabel prefers over the visible text.
			server.Tag = p.ServerToolTipText;

			database.Text = p.DatabaseText;
			database.Tag = p.DatabaseToolTipText;

			// Both labels of one source share the trimming mode chosen for that data source.
			server.Trimming = database.Trimming = ApplicationConfiguration.ProjectUtilities.Trimming(ds);

		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.m_TwoColorBackground = new DevExpress.XtraEditors.PanelControl();
			this.m_LayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.m_RightPanelLayoutPanel = new DevExpress.XtraEditors.PanelControl();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.m_MenuSwitchDirection = new System.Windows.Forms.MenuItem();
			this.m_MenuLaunchSyncWiz = new System.Windows.Forms.MenuItem();
			this.m_MenuEditProject = new System.Windows.Forms.MenuItem();
			this.m_Source2BoxLayout = new System.Windows.Forms.PictureBox();
			this.m_CenterPanel = new DevExpress.XtraEditors.PanelControl();
			this.m_DirectionArrowPicture = new System.Windows.Forms.PictureBox();
			this.m_LeftPanel = new DevExpress.XtraEditors.PanelControl();
			this.m_FilterControlPanel = new DevExpress.XtraEditors.PanelControl();
			this.m_Source1Box = new System.Windows.Forms.PictureBox();
			this.m_PanelBackground = new System.Windows.Forms.Panel();
			this.m_FilterCountPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.m_ObjectsExcludedLabel = new System.Windows.Forms.Label();
			this.m_ObjectCountLabel = new System.Windows.Forms.Label();
			this.m_ToolTipController = new DevExpress.Utils.DefaultToolTipController(this.components);
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_Server2Layout = new ZalriLio.SQLToolsUI.Common.EllipseLabel();
			this.m_Database2Layout = new ZalriLio.SQLToolsUI.Common.EllipseLabel();
			this.m_Server1 = new ZalriLio.SQLToolsUI.Common.EllipseLabel();
			this.m_Database1 = new ZalriLio.SQLToolsUI.Common.EllipseLabel();
			((System.ComponentModel.ISupportInitialize)(this.m_TwoColorBackground)).BeginInit();
			this.m_TwoColorBackground.SuspendLayout();
			this.m_LayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_RightPanelLayoutPanel)).BeginInit();
			this.m_RightPanelLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_Source2BoxLayout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_CenterPanel)).BeginInit();
			this.m_CenterPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_DirectionArrowPicture)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_LeftPanel)).BeginInit();
			this.m_LeftPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_FilterControlPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_Source1Box)).BeginInit();
			this.m_PanelBackground.SuspendLayout();
			this.m_FilterCountPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_TwoColorBackground
			// 
			this.m_TwoColorBackground.Appearance.Options.UseBackColor = true;
			this.m_TwoColorBackground.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.m_TwoColorBackground.Controls.Add(this.m_LayoutPanel);
			this.m_TwoColorBackground.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_TwoColorBackground.Location = new System.Drawing.Point(0, 0);
			this.m_TwoColorBackground.Name = "m_TwoColorBackground";
			this.m_TwoColorBackground.Size = new System.Drawing.Size(624, 60);
			this.m_TwoColorBackground.TabIndex = 0;
			this.m_TwoColorBackground.Paint += new System.Windows.Forms.PaintEventHandler(this.m_TwoColorBackground_Paint);
			this.m_TwoColorBackground.TabStop = false;
			// 
			// m_LayoutPanel
			// 
			this.m_LayoutPanel.BackColor = System.Drawing.Color.Transparent;
			this.m_LayoutPanel.ColumnCount = 3;
			this.m_LayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.m_LayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
			this.m_LayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.m_LayoutPanel.Controls.Add(this.m_RightPanelLayoutPanel, 2, 0);
			this.m_LayoutPanel.Controls.Add(this.m_CenterPanel, 1, 0);
			this.m_LayoutPanel.Controls.Add(this.m_LeftPanel, 0, 0);
			this.m_LayoutPanel.Controls.Add(this.m_PanelBackground, 0, 1);
			this.m_LayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_LayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.m_LayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this.m_LayoutPanel.Name = "m_LayoutPanel";
			this.m_LayoutPanel.RowCount = 2;
			this.m_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
			this.m_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
			this.m_LayoutPanel.Size = new System.Drawing.Size(624, 60);
			this.m_LayoutPanel.TabIndex = 3;
			this.m_LayoutPanel.TabStop = false;
			// 
			// m_RightPanelLayoutPanel
			// 
			this.m_RightPanelLayoutPanel.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.m_RightPanelLayoutPanel.Appearance.Options.UseBackColor = true;
			this.m_RightPanelLayoutPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.m_RightPanelLayoutPanel.ContextMenu = this.contextMenu;
			this.m_RightPanelLayoutPanel.Controls.Add(this.m_Server2Layout);
			this.m_RightPanelLayoutPanel.Controls.Add(this.m_Database2Layout);
			this.m_RightPanelLayoutPanel.Controls.Add(this.m_Source2BoxLayout);
			this.m_RightPanelLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_RightPanelLayoutPanel.Location = new System.Drawing.Point(337, 0);
			this.m_RightPanelLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this.m_RightPanelLayoutPanel.Name = "m_RightPanel";
			this.m_RightPanelLayoutPanel.Size = new System.Drawing.Size(287, 40);
			this.m_RightPanelLayoutPanel.TabIndex = 3;
			this.m_RightPanelLayoutPanel.TabStop = false;
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_MenuSwitchDirection,
            this.m_MenuLaunchSyncWiz,
            this.m_MenuEditProject});
			// 
			// m_MenuSwitchDirection
			// 
			this.m_MenuSwitchDirection.Index = 0;
			this.m_MenuSwitchDirection.Text = "Switch synchronization direction (CTRL+D)";
			this.m_MenuSwitchDirection.Click += new System.EventHandler(this.m_DirectionArrowPicture_DoubleClick);
			// 
			// m_MenuLaunchSyncWiz
			// 
			this.m_MenuLaunchSyncWiz.Index = 1;
			this.m_MenuLaunchSyncWiz.Text = "Synchronization wizard...";
			this.m_MenuLaunchSyncWiz.Click += new System.EventHandler(this.m_MenuLaunchSyncWiz_Click);
			// 
			// m_MenuEditProject
			// 
			this.m_MenuEditProject.Index = 2;
			this.m_MenuEditProject.Text = "Edit project data sources...";
			this.m_MenuEditProject.Click += new System.EventHandler(this.m_MenuEditProject_Click);
			// 
			// m_Source2BoxLayout
			// 
			this.m_Source2BoxLayout.BackColor = System.Drawing.Color.Transparent;
			this.m_Source2BoxLayout.Location = new System.Drawing.Point(0, 0);
			this.m_Source2BoxLayout.Name = "m_Source2Box";
			this.m_Source2BoxLayout.Size = new System.Drawing.Size(32, 40);
			this.m_Source2BoxLayout.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.m_Source2BoxLayout.TabIndex = 7;
			this.m_Source2BoxLayout.TabStop = false;
			// 
			// m_CenterPanel
			// 
			this.m_CenterPanel.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.m_CenterPanel.Appearance.Options.UseBackColor = true;
			this.m_CenterPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.m_CenterPanel.ContextMenu = this.contextMenu;
			this.m_CenterPanel.Controls.Add(this.m_DirectionArrowPicture);
			this.m_CenterPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_CenterPanel.Location = new System.Drawing.Point(290, 3);
			this.m_CenterPanel.Name = "m_CenterPanel";
			this.m_CenterPanel.Size = new System.Drawing.Size(44, 34);
			this.m_CenterPanel.TabIndex = 1;
			this.m_CenterPanel.TabStop = false;
			// 
			// m_DirectionArrowPicture
			// 
			this.m_DirectionArrowPicture.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_DirectionArrowPicture.Location = new System.Drawing.Point(0, 0);
			this.m_DirectionArrowPicture.Margin = new System.Windows.Forms.Padding(0);
			this.m_DirectionArrowPicture.Name = "m_DirectionArrowPicture";
			this.m_DirectionArrowPicture.Size = new System.Drawing.Size(44, 34);
			this.m_DirectionArrowPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.m_DirectionArrowPicture.TabIndex = 1;
			this.m_DirectionArrowPicture.TabStop = false;
			this.m_DirectionArrowPicture.DoubleClick += new System.EventHandler(this.m_DirectionArrowPicture_DoubleClick);
			// 
			// m_LeftPanel
			// 
			this.m_LeftPanel.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.m_LeftPanel.Appearance.Options.UseBackColor = true;
			this.m_LeftPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.m_LeftPanel.ContextMenu = this.contextMenu;
			this.m_LeftPanel.Controls.Add(this.m_FilterControlPanel);
			this.m_LeftPanel.Controls.Add(this.m_Server1);
			this.m_LeftPanel.Controls.Add(this.m_Database1);
			this.m_LeftPanel.Controls.Add(this.m_Source1Box);
			this.m_LeftPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_LeftPanel.Location = new System.Drawing.Point(0, 0);
			this.m_LeftPanel.Margin = new System.Windows.Forms.Padding(0);
			this.m_LeftPanel.Name = "m_LeftPanel";
			this.m_LeftPanel.Size = new System.Drawing.Size(287, 40);
			this.m_LeftPanel.TabIndex = 0;
			// 
			// m_FilterControlPanel
			// 
			this.m_FilterControlPanel.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.m_FilterControlPanel.Appearance.Options.UseBackColor = true;
			this.m_FilterControlPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.m_FilterControlPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_FilterControlPanel.Location = new System.Drawing.Point(0, 0);
			this.m_FilterControlPanel.Margin = new System.Windows.Forms.Padding(0);
			this.m_FilterControlPanel.Name = "m_FilterControlPanel";
			this.m_FilterControlPanel.Size = new System.Drawing.Size(245, 40);
			this.m_FilterControlPanel.TabIndex = 0;
			this.m_FilterControlPanel.TabStop = true;
			// 
			// m_Source1Box
			// 
			this.m_Source1Box.BackColor = System.Drawing.Color.Transparent;
			this.m_Source1Box.Dock = System.Windows.Forms.DockStyle.Right;
			this.m_Source1Box.Location = new System.Drawing.Point(255, 0);
			this.m_Source1Box.Name = "m_Source1Box";
			this.m_Source1Box.Size = new System.Drawing.Size(32, 40);
			this.m_Source1Box.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.m_Source1Box.TabIndex = 5;
			this.m_Source1Box.TabStop = false;
			// 
			// m_PanelBackground
			// 
			this.m_LayoutPanel.SetColumnSpan(this.m_PanelBackground, 3);
			this.m_PanelBackground.Controls.Add(this.m_FilterCountPanel);
			this.m_PanelBackground.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_PanelBackground.Location = new System.Drawing.Point(0, 40);
			this.m_PanelBackground.Margin = new System.Windows.Forms.Padding(0);
			this.m_PanelBackground.Name = "m_PanelBackground";
			this.m_PanelBackground.Size = new System.Drawing.Size(624, 20);
			this.m_PanelBackground.TabIndex = 4;
			this.m_PanelBackground.Paint += new System.Windows.Forms.PaintEventHandler(this.m_PanelBackground_Paint);
			this.m_PanelBackground.TabStop = false;
			// 
			// m_FilterCountPanel
			// 
			this.m_FilterCountPanel.Controls.Add(this.m_ObjectsExcludedLabel);
			this.m_FilterCountPanel.Controls.Add(this.m_ObjectCountLabel);
			this.m_FilterCountPanel.Location = new System.Drawing.Point(0, 0);
			this.m_FilterCountPanel.Margin = new System.Windows.Forms.Padding(0);
			this.m_FilterCountPanel.Name = "m_FilterCountPanel";
			this.m_FilterCountPanel.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
			this.m_FilterCountPanel.Size = new System.Drawing.Size(245, 20);
			this.m_FilterCountPanel.TabIndex = 9;
			this.m_FilterCountPanel.TabStop = false;
			// 
			// m_ObjectsExcludedLabel
			// 
			this.m_ObjectsExcludedLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.m_ObjectsExcludedLabel.AutoSize = true;
			this.m_ObjectsExcludedLabel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_ObjectsExcludedLabel.Location = new System.Drawing.Point(5, 0);
			this.m_ObjectsExcludedLabel.Margin = new System.Windows.Forms.Padding(0);
			this.m_ObjectsExcludedLabel.Name = "m_ObjectsExcludedLabel";
			this.m_ObjectsExcludedLabel.Size = new System.Drawing.Size(159, 20);
			this.m_ObjectsExcludedLabel.TabIndex = 0;
			this.m_ObjectsExcludedLabel.Text = "Objects excluded by filter:";
			this.m_ObjectsExcludedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_ObjectsExcludedLabel.UseCompatibleTextRendering = true;
			this.m_ObjectsExcludedLabel.TabStop = false;
			// 
			// m_ObjectCountLabel
			// 
			this.m_ObjectCountLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.m_ObjectCountLabel.AutoSize = true;
			this.m_ObjectCountLabel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_ObjectCountLabel.Location = new System.Drawing.Point(164, 0);
			this.m_ObjectCountLabel.Margin = new System.Windows.Forms.Padding(0);
			this.m_ObjectCountLabel.Name = "m_ObjectCountLabel";
			this.m_ObjectCountLabel.Size = new System.Drawing.Size(0, 20);
			this.m_ObjectCountLabel.TabIndex = 1;
			this.m_ObjectCountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_ObjectCountLabel.TabStop = false;
			// 
			// m_ToolTipController
			// 
			this.m_ToolTipController.DefaultController.AutoPopDelay = 60000;
			this.m_ToolTipController.DefaultController.ToolTipType = DevExpress.Utils.ToolTipType.Standard;
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
			// 
			// m_Server2Layout
			// 
			this.m_Server2Layout.BackColor = System.Drawing.Color.Transparent;
			this.m_Server2Layout.ContextMenu = this.contextMenu;
			this.m_Server2Layout.Font = new System.Drawing.Font("Tahoma", 9.75F);
			this.m_Server2Layout.ForeColor = System.Drawing.SystemColors.WindowText;
			this.m_Server2Layout.Location = new System.Drawing.Point(-3, 1);
			this.m_Server2Layout.Name = "m_Server2";
			this.m_Server2Layout.Padding = new System.Windows.Forms.Padding(0, 3, 32, 0);
			this.m_Server2Layout.Size = new System.Drawing.Size(100, 23);
			this.m_Server2Layout.TabIndex = 8;
			this.m_Server2Layout.Text = "LOCAL";
			this.m_Server2Layout.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_Server2Layout.TrimWidth = 100;
			this.m_Server2Layout.UseMnemonic = false;
			this.m_Server2Layout.TabStop = false;
			// 
			// m_Database2Layout
			// 
			this.m_Database2Layout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_Database2Layout.BackColor = System.Drawing.Color.Transparent;
			this.m_Database2Layout.ContextMenu = this.contextMenu;
			this.m_Database2Layout.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_Database2Layout.ForeColor = System.Drawing.SystemColors.WindowText;
			this.m_Database2Layout.Location = new System.Drawing.Point(0, 24);
			this.m_Database2Layout.Name = "m_Database2";
			this.m_Database2Layout.Padding = new System.Windows.Forms.Padding(0, 0, 32, 7);
			this.m_Database2Layout.Size = new System.Drawing.Size(100, 23);
			this.m_Database2Layout.TabIndex = 9;
			this.m_Database2Layout.Text = "WidgetDev";
			this.m_Database2Layout.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_Database2Layout.TrimWidth = 100;
			this.m_Database2Layout.UseMnemonic = false;
			this.m_Database2Layout.TabStop = false;
			// 
			// m_Server1
			// 
			this.m_Server1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_Server1.BackColor = System.Drawing.Color.Transparent;
			this.m_Server1.ContextMenu = this.contextMenu;
			this.m_Server1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_Server1.ForeColor = System.Drawing.SystemColors.WindowText;
			this.m_Server1.Location = new System.Drawing.Point(7, 1);
			this.m_Server1.Name = "m_Server1";
			this.m_Server1.Padding = new System.Windows.Forms.Padding(32, 3, 0, 0);
			this.m_Server1.Size = new System.Drawing.Size(100, 23);
			this.m_Server1.TabIndex = 6;
			this.m_Server1.Text = "LOCAL";
			this.m_Server1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.m_Server1.TrimWidth = 100;
			this.m_Server1.UseMnemonic = false;
			this.m_Server1.TabStop = false;
			// 
			// m_Database1
			// 
			this.m_Database1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_Database1.BackColor = System.Drawing.Color.Transparent;
			this.m_Database1.ContextMenu = this.contextMenu;
			this.m_Database1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_Database1.ForeColor = System.Drawing.SystemColors.WindowText;
			this.m_Database1.Location = new System.Drawing.Point(7, 25);
			this.m_Database1.Name = "m_Database1";
			this.m_Database1.Padding = new System.Windows.Forms.Padding(32, 0, 0, 7);
			this.m_Database1.Size = new System.Drawing.Size(100, 23);
			this.m_Database1.TabIndex = 7;
			this.m_Database1.Text = "WidgetDev";
			this.m_Database1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.m_Database1.TrimWidth = 100;
			this.m_Database1.UseMnemonic = false;
			this.m_Database1.TabStop = false;
			// 
			// BaseComparisonTitleControl
			// 
			this.Controls.Add(this.m_TwoColorBackground);
			this.Name = "ComparisonTitleControl";
			this.Size = new System.Drawing.Size(624, 60);
			this.Resize += new System.EventHandler(this.BaseComparisonTitleControl_Resize);
			this.SizeChanged += new System.EventHandler(this.BaseComparisonTitleControl_SizeChanged);
			((System.ComponentModel.ISupportInitialize)(this.m_TwoColorBackground)).EndInit();
			this.m_TwoColorBackground.ResumeLayout(false);
			this.m_LayoutPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_RightPanelLayoutPanel)).EndInit();
			this.m_RightPanelLayoutPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_Source2BoxLayout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_CenterPanel)).EndInit();
			this.m_CenterPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_DirectionArrowPicture)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_LeftPanel)).EndInit();
			this.m_LeftPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_FilterControlPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_Source1Box)).EndInit();
			this.m_PanelBackground.ResumeLayout(false);
			this.m_FilterCountPanel.ResumeLayout(false);
			this.m_FilterCountPanel.PerformLayout();
			this.ResumeLayout(false);

		}

		private void AutoSizeElements()
		{
			AutoSizeLabel(m_Server1);
			AutoSizeLabel(m_Server2Layout);
			AutoSizeLabel(m_Database1);
			AutoSizeLabel(m_Database2Layout);
		}

		private void AutoSizeLabel(Control control)
		{
			Object o = control.Tag;
			// A string Tag is preferred; a null or non-string Tag falls back to the label text.
			string s2show = (o is string ? (string)o : control.Text);
			m_ToolTipController.SetToolTip(control, s2show);
		}

		private void m_MenuLaunchSyncWiz_Click(object sender, EventArgs e)
		{
			ApplicationConfiguration.MainForm.ShowSyncWizard();
		}

		internal bool GetSyncWizardEnabled()
		{
			return m_MenuLaunchSyncWiz.Enabled;
		}

		internal void SetSyncWizardEnabled(bool enabled)
		{
			// This does the same as SyncMenuItemState below.
			m_MenuLaunchSyncWiz.Enabled = enabled;
		}

		public void SyncMenuItemState(bool enabled)
		{
			m_MenuLaunchSyncWiz.Enabled = enabled;
		}

		private void m_MenuEditProject_Click(object sender, EventArgs e)
		{
			ApplicationConfiguration.MainForm.EditProject();
		}

		public void SetObjectsExcludedByFilter(int objectsExcluded)
		{
			m_ObjectCountLabel.Text = string.Format("{0}", objectsExcluded);
		}

		public void SetCounts(int selected, int total)
		{
			// Repaints only when a value changes, so repeated identical counts cause no redraw;
			// Refresh paints immediately.
			if (selected != m_CountOfSelectedObjects || total != m_TotalObjectsInList)
			{
				m_CountOfSelectedObjects = selected;
				m_TotalObjectsInList = total;
				m_PanelBackground.Refresh();
			}
		}

		private void m_FilterCountPanel_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.SetClip(e.ClipRectangle);
			// BackColor is the filter background or Transparent, as set by ShowFilterPanel.
			using (SolidBrush sb = new SolidBrush(m_FilterCountPanel.BackColor))
			{
				e.Graphics.FillRectangle(sb, m_FilterCountPanel.ClientRectangle);
			}
			e.Graphics.ResetClip();
		}
		private void m_PanelBackground_Paint(object sender, PaintEventArgs e)
		{
			// Both fonts are created on every paint and disposed before the method returns.
			Font plainFont = new Font("Tahoma", 9.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			Font boldFont = new Font("Tahoma", 9.75f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
			Graphics graphics = e.Graphics;

			e.Graphics.SetClip(e.ClipRectangle);

			string countSelected = string.Format("{0}", m_CountOfSelectedObjects);
			string countTotal = string.Format("{0}", m_TotalObjectsInList);
			// A total of 0 switches to the "All ... identical" sentence and drops the numbers.
			string descriptiveText = m_TotalObjectsInList == 0 ? string.Format(" All {0} identical", m_DescriptiveSelectionItemName) : string.Format(" {0} selected for synchronization", m_DescriptiveSelectionItemName);

			SizeF ofSize = graphics.MeasureString("of", boldFont);
			SizeF selectedSize = graphics.MeasureString(countSelected, boldFont);
			SizeF totalSize = graphics.MeasureString(countTotal, boldFont);
			SizeF descriptiveSize = graphics.MeasureString(descriptiveText, plainFont);

			float topStringTop = (m_PanelBackground.Height - ofSize.Height) / 2f;
			// Centres the word "of"; for a 624 px strip and an "of" 14 px wide, the word starts at
			// 305.
			float leftTextLeft = (m_PanelBackground.Width - ofSize.Width) / 2f;

			Point newLocation;
			if (m_TotalObjectsInList == 0)
			{
				graphics.DrawString(descriptiveText, plainFont, SystemBrushes.WindowText, leftTextLeft, topStringTop);
				newLocation = new Point((int)(leftTextLeft + descriptiveSize.Width), (m_PanelBackground.Height - m_AnchorSyncMessage.Height) / 2);
			}
			else
			{
				graphics.DrawString("of", boldFont, SystemBrushes.WindowText, leftTextLeft, topStringTop);
				// The selected count ends 3 px left of "of", and the total starts 3 px right of
				// it.
				graphics.DrawString(countSelected, boldFont, SystemBrushes.WindowText, leftTextLeft - selectedSize.Width - 3, topStringTop);
				graphics.DrawString(countTotal, boldFont, SystemBrushes.WindowText, leftTextLeft + ofSize.Width + 3, topStringTop);
				// The sentence starts 6 px past the end of "of" and the total, or 3 px after the
				// total itself.
				graphics.DrawString(descriptiveText, plainFont, SystemBrushes.WindowText, leftTextLeft + ofSize.Width + totalSize.Width + 6, topStringTop);
				// The anchor is placed just after the sentence and centred vertically; a 20 px
				// strip and 16 px anchor give a y of 2.
				newLocation = new Point((int)(leftTextLeft + ofSize.Width + totalSize.Width + 5 + descriptiveSize.Width), (m_PanelBackground.Height - m_AnchorSyncMessage.Height) / 2);

			}

			e.Graphics.ResetClip();
			plainFont.Dispose();
			boldFont.Dispose();

			// Moving the anchor only when its position differs avoids resetting its location on
			// every repaint.
			if (!m_AnchorSyncMessage.Location.Equals(newLocation))
			{
				m_AnchorSyncMessage.Location = newLocation;
			}
		}

		#endregion

	}
}
