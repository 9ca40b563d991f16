/*
 * A base Windows Forms control for viewing one difference between two database objects. A header
 * strip shows an icon for each source, a direction arrow and each side's qualified object name,
 * above a fill panel and a centred message label. Loading a difference stores it in
 * m_LoadedDifference and calls Populate, which redraws the icons and arrow through
 * HandleSyncDirection and then sets the name labels. When the synchronization direction changes,
 * the stored difference is populated again, or only the icons are redrawn if none is stored. The
 * dock buttons raise ChangeDock or ChangeDockSize to their listeners.
 */
namespace ZalriLio.SQLToolsUI.DifferencesViewer
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Windows.Forms;

	using DevExpress.XtraGrid.Views.Grid.ViewInfo;

	using ZalriLio.SQLToolsUI.ApplicationHandling;
	using ZalriLio.SQLToolsUI.Common;
	using ZalriLio.SQLToolsUI.Projects;

	/// <summary>
	/// The constructor is protected, so only subclasses create this control. The virtual members
	/// with empty bodies are the points where a subclass loads and shows its own content.
	/// </summary>
	public class ObjectDifferenceViewerFrame : UserControl, IObjectDifferenceViewer
	{
		protected System.Windows.Forms.Panel LeftButtonPanel
		{
			get { return m_LeftButtonPanel; }
		}

		protected System.Windows.Forms.Panel LineDifferencesPanel
		{
			get { return m_LineDifferencesPanel; }
		}
		
		protected System.Windows.Forms.Label GridMessageLabel
		{
			get { return m_GridMessageLabel; }
		}

		protected DevExpress.XtraEditors.PanelControl LineDifferencesBorder
		{
			get { return m_LineDifferencesBorder; }
		}

		protected DevExpress.Utils.DefaultToolTipController ToolTipController
		{
			get { return m_ToolTipController; }
		}
		
		/// <summary>
		/// Runs OnResize once after construction, so the left label width and the message position
		/// are set before any real resize happens.
		/// </summary>
		private void Refresh4()
		{
			this.OnResize(System.EventArgs.Empty);
		}

		protected System.Windows.Forms.Panel SqlDiffsPanel
		{
			get { return this.m_SqlDiffsPanel; }
		}

		protected string GridMessageText
		{
			get { return m_GridMessageLabel.Text; }
			set { m_GridMessageLabel.Text = value; }
		}

		/// <summary>
		/// With no stored difference, only the icons and arrow follow the new direction, and the
		/// name labels keep their text. The repaint then redraws the header gradient for the new
		/// m_CurrentDirection.
		/// </summary>
		private void ApplicationConfiguration_SynchronizationDirectionChanged( object sender, EventArgs e )
		{
			if(m_LoadedDifference != null)
			{
				Populate(ApplicationConfiguration.Controller.Project, m_LoadedDifference, false);
			}
			else
			{
				HandleSyncDirection(ApplicationConfiguration.Controller.Project);
			}

			this.Refresh();
		}

		protected override void OnResize( EventArgs e )
		{
			base.OnResize( e );
			
			// m_SourceLeft and m_CenterPanel are docked left next to each other. Giving the label
			// this width puts the centre panel in the middle of the header. Example: 564 wide,
			// centre panel 66, label at 211 gives half (564-66)/2 = 249 and label width 38. The
			// panel then spans 249 to 315, so its midpoint is 282, which is 564/2.
			int m_SourceHalfWidth = (this.m_TopPanel.Width - m_CenterPanel.Width) /2;

			m_SourceLeft.Width = m_SourceHalfWidth - m_SourceLeft.Left;
			this.CenterGridLabel();
		}

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested (hevent);
			hevent.Handled = true;
		}

		private void CenterGridLabel()
		{
			// Uses the control's width because m_SqlDiffsPanel fills the full width. Example:
			// 564/2 - 238/2 = 282 - 119 = 163, the designer's left position.
			int MessageBarLabelHalfWidth = m_GridMessageLabel.Width / 2;
			m_GridMessageLabel.Left = (this.Width / 2) - MessageBarLabelHalfWidth;
		}
		
		/// <summary>
		/// Returns a new bitmap the same size and pixel format as the original, which the caller
		/// must dispose. Pixels exactly equal to oldColor are drawn as newColor, and all other
		/// pixels are copied unchanged. An indexed pixel format makes Graphics.FromImage throw.
		/// </summary>
		private static Image ModifyImageColors(Image original, Color oldColor, Color newColor)
		{				
			Bitmap modifiedImage = new Bitmap(original.Width, original.Height, original.PixelFormat);
			using (Graphics graphics = Graphics.FromImage(modifiedImage))
			{
				var map = new ColorMap[1];
				map[0] = new ColorMap();
				map[0].OldColor = oldColor;
				map[0].NewColor = newColor;

				var imageAttribute = new ImageAttributes();
				imageAttribute.SetRemapTable(map);

				var destRect = new Rectangle(0, 0, original.Width, original.Height);

				graphics.DrawImage(original, destRect, 0, 0, original.Width, original.Height, GraphicsUnit.Pixel, imageAttribute);
				imageAttribute.Dispose();
			}
			return modifiedImage;
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			// Recolours the dock button images each time the control is shown, so they match the
			// current system colours.
			if (Visible)
			{
				MainForm_SystemColorsChanged(null, EventArgs.Empty);
			}
			base.OnVisibleChanged(e);
		}


		public void MainForm_SystemColorsChanged(object sender, EventArgs e)
		{
			if (ApplicationConfiguration.ImageRepository != null)
			{
				// When window text is not black, the black parts of each repository image are
				// redrawn in the window text colour on a new copy. Otherwise the shared repository
				// images are assigned directly and no copies are made.
				if (!UsefulFunctions.EqualColors(SystemColors.WindowText, Color.Black))
				{
					ReplaceButtonImage(m_DockToggleBtn, ModifyImageColors(ApplicationConfiguration.ImageRepository.dockToggle, Color.Black, SystemColors.WindowText), ApplicationConfiguration.ImageRepository.dockToggle);
					ReplaceButtonImage(m_DockLowBtn, ModifyImageColors(ApplicationConfiguration.ImageRepository.smallWindow, Color.Black, SystemColors.WindowText), ApplicationConfiguration.ImageRepository.smallWindow);
					ReplaceButtonImage(m_DockMedBtn, ModifyImageColors(ApplicationConfiguration.ImageRepository.mediumWindow, Color.Black, SystemColors.WindowText), ApplicationConfiguration.ImageRepository.mediumWindow);
					ReplaceButtonImage(m_DockHighBtn, ModifyImageColors(ApplicationConfiguration.ImageRepository.largeWindow, Color.Black, SystemColors.WindowText), ApplicationConfiguration.ImageRepository.largeWindow);
				}
				else
				{
					m_DockToggleBtn.Image = ApplicationConfiguration.ImageRepository.dockToggle;
					m_DockLowBtn.Image = ApplicationConfiguration.ImageRepository.smallWindow;
					m_DockMedBtn.Image = ApplicationConfiguration.ImageRepository.mediumWindow;
					m_DockHighBtn.Image = ApplicationConfiguration.ImageRepository.largeWindow;
				}
				this.Refresh();
			}
		}


		/// <summary>
		/// Disposes the button's previous image only if it is not the repository image. The
		/// repository images are assigned again by the constructor and the black-text branch, so
		/// they must stay alive.
		/// </summary>
		private static void ReplaceButtonImage(Button button, Image newImage, Image repositoryImage)
		{
			Image oldImage = button.Image;
			button.Image = newImage;
			if (oldImage != null && oldImage != repositoryImage)
			{
				oldImage.Dispose();
			}
		}

		public virtual void LoadDifference(IDifference difference)
		{
		}

		public virtual void MultipleDifference()
		{
		}

		public virtual void ShowDifferenceType(GridHitInfo gridHitInfo)
		{
		}

		public virtual void ResetGroupState()
		{}

		/// <summary>
		/// Keeps the difference so a later direction change can populate it again, and hides the
		/// message label.
		/// </summary>
		protected void LoadDifferenceInternal(IDifference difference)
		{
			m_LoadedDifference = difference;
			Populate(ApplicationConfiguration.Controller.Project, difference, false);
		}

		protected void ShowGridMessageTextWithDifference(IDifference difference)
		{
			m_LoadedDifference = difference;
			Populate(ApplicationConfiguration.Controller.Project, difference, true);
		}

		/// <summary>
		/// Clears the stored difference, so later direction changes redraw only the icons and
		/// arrow.
		/// </summary>
		protected void ShowGridMessageText()
		{
			m_LoadedDifference = null;
			Populate(ApplicationConfiguration.Controller.Project, null, true);
		}

		/// <summary>
		/// The boolean argument picks which side's image is returned. The direction is stored for
		/// TopPanel_Paint, which draws the header gradient from it.
		/// </summary>
		protected virtual void HandleSyncDirection(IProject project)
		{
			Image left = DataSourcePainter.ImageForProject(project, DataSourceImageStyle.Size16, false);
			Image right = DataSourcePainter.ImageForProject(project, DataSourceImageStyle.Size16, true);

			m_CurrentDirection = project.Direction;

			m_SourceLeftBox.Image = left;
			m_SourceRightBox.Image = right;
			m_Arrow.Image = project.Direction == UISyncDirection.From1To2
				? ApplicationConfiguration.ImageRepository.RightArrow16
				: ApplicationConfiguration.ImageRepository.LeftArrow16;
		}

		protected virtual void Populate(IProject project, IDifference difference, bool showMessage)
		{
			HandleSyncDirection(project);

			if (difference != null)
			{
				string ownerName;
				string objectName;
				// A side with no object shows "Does not exist" and has no owner prefix.
				if (difference.ObjectIn1 == null)
				{
					ownerName = string.Empty;
					objectName = "Does not exist";
				}
				else
				{
					// The owner prefix is added only for schema objects that have an owner.
					// Example: owner "dbo" and name "Orders" show as "dbo.Orders".
					if (DalbeBex.Engine.ObjectTypeHelper.IsSchemaObject(difference.ObjectIn1.ObjectType) &&
						!string.IsNullOrEmpty(difference.ObjectIn1.Owner))
					{
						ownerName = difference.ObjectIn1.Owner + ".";
					}
					else
					{
						ownerName = string.Empty;
					}
					objectName = difference.ObjectIn1.Name;
				}

				string ownerName2;
				string objectName2;
				if (difference.ObjectIn2 == null)
				{
					ownerName2 = string.Empty;
					objectName2 = "Does not exist";
				}
				else
				{
					if (DalbeBex.Engine.ObjectTypeHelper.IsSchemaObject(difference.ObjectIn2.ObjectType) &&
						!string.IsNullOrEmpty(difference.ObjectIn2.Owner))
					{
						ownerName2 = difference.ObjectIn2.Owner + ".";
					}
					else
					{
						ownerName2 = string.Empty;
					}
					objectName2 = difference.ObjectIn2.Name;
				}
				m_SourceLeft.Text = string.Format("{0}{1}", ownerName, objectName);
				m_SourceRight.Text = string.Format("{0}{1}", ownerName2, objectName2);
				// The labels cut long text with an ellipsis, so the tooltip carries the full name.
				ToolTipController.SetToolTip(m_SourceLeft, m_SourceLeft.Text);
				ToolTipController.SetToolTip(m_SourceRight, m_SourceRight.Text);
			}
			else
			{
				// nothing to populate with
				m_SourceLeft.Text = string.Empty;
				m_SourceRight.Text = string.Empty;
			}

			// The label's text is set separately through GridMessageText. This call only changes
			// whether the label is visible.
			m_GridMessageLabel.Visible = showMessage;
		}

		/// <summary>
		/// Keeps the property out of the designer's property grid and out of generated code.
		/// </summary>
		[Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public IDifference Difference
		{
			get { return m_LoadedDifference; }
		}

		/// <summary>
		/// Subscriptions are stored in private delegate fields, which OnDockChange and
		/// OnDockSizeChange invoke.
		/// </summary>
		public event EventHandler ChangeDock
		{
			add { m_ChangeDock += value; }
			remove { m_ChangeDock -= value; }
		}

		public event EventHandler<ChangeDockSizeEventArgs> ChangeDockSize
		{
			add { m_ChangeDockSize += value; }
			remove { m_ChangeDockSize -= value; }
		}

		private void TopPanel_Paint( object sender, PaintEventArgs e )
		{
			e.Graphics.SetClip( e.ClipRectangle );

            var colors = ApplicationConfiguration.Colors.GetGradedBackgroundColor( m_CurrentDirection );

			// LinearGradientBrush throws on an empty rectangle, so a zero-size panel is skipped.
			// The fill runs horizontally from Color2 on the left to Color1 on the right.
			if(m_TopPanel.ClientRectangle.Width != 0 && m_TopPanel.ClientRectangle.Height != 0)
			{
				using(Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(m_TopPanel.ClientRectangle, colors.m_Color2, colors.m_Color1, System.Drawing.Drawing2D.LinearGradientMode.Horizontal ))
				{
					e.Graphics.FillRectangle( brush, m_TopPanel.ClientRectangle );
				}
			}  

			e.Graphics.ResetClip();
		}

		private void m_DockLowBtn_Click( object sender, System.EventArgs e )
		{
			OnDockSizeChange(DockSize.Low);
		}

		private void m_DockMedBtn_Click( object sender, System.EventArgs e )
		{
			OnDockSizeChange(DockSize.Medium);
		}

		private void m_DockHighBtn_Click( object sender, System.EventArgs e )
		{
			OnDockSizeChange(DockSize.High);
		}

		private void m_DockToggleBtn_Click( object sender, System.EventArgs e )
		{
			OnDockChange();
		}

		protected virtual void OnDockChange()
		{
			// Toggles the dock-size buttons and switches the toggle button's tooltip to match,
			// then notifies listeners.
			m_DockButtonsPanel.Visible = !m_DockButtonsPanel.Visible;
			ToolTipController.SetToolTip(m_DockToggleBtn, m_DockButtonsPanel.Visible ? ObjectDifferencesViewerFrameStrings.TooltipDockButton : ObjectDifferencesViewerFrameStrings.TooltipUndockButton );
			if(m_ChangeDock != null)
			{
				m_ChangeDock(this, EventArgs.Empty);
			}
		}

		protected virtual void OnDockSizeChange(DockSize newSize)
		{			
			// Raising the event with no subscribers would dereference a null delegate.
			if(m_ChangeDockSize != null)
			{
				m_ChangeDockSize(this, new ChangeDockSizeEventArgs(newSize));
			}
		}

		private void m_Arrow_DoubleClick( object sender, System.EventArgs e )
		{
			// This control changes nothing directly here. It updates only when the configuration
			// raises SynchronizationDirectionChanged.
			ApplicationConfiguration.ChangeSynchronizationDirection();
		}

		private void switchSyncDirectionContextMenuItem_Click(object sender, EventArgs e)
		{
			ApplicationConfiguration.ChangeSynchronizationDirection();
		}


		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Unsubscribing stops the configuration from keeping this disposed control or
				// calling Populate on it.
				ApplicationConfiguration.SynchronizationDirectionChanged -= ApplicationConfiguration_SynchronizationDirectionChanged;
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Controls added later are docked first, so the top border, header, line-differences panel
		/// and its border stack from the top, and m_SqlDiffsPanel fills the rest. The
		/// line-differences panel starts hidden. The header carries the direction context menu and
		/// the gradient Paint handler.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObjectDifferenceViewerFrame));
			m_TopPanel = new System.Windows.Forms.Panel();
			m_SwitchSyncDirectionContextMenu = new System.Windows.Forms.ContextMenu();
			switchSyncDirectionContextMenuItem = new System.Windows.Forms.MenuItem();
			m_SourceRight = new ZalriLio.SQLToolsUI.Common.EllipseLabel();
			m_CenterPanel = new DevExpress.XtraEditors.PanelControl();
			m_Arrow = new System.Windows.Forms.PictureBox();
			m_SourceLeftBox = new System.Windows.Forms.PictureBox();
			m_SourceRightBox = new System.Windows.Forms.PictureBox();
			m_SourceLeft = new ZalriLio.SQLToolsUI.Common.EllipseLabel();
			m_LeftButtonPanel = new System.Windows.Forms.Panel();
			m_HelpAnchorPanel = new System.Windows.Forms.Panel();
			m_HelpAnchorObjectDifferences = new ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor();
			m_DockButtonsPanel = new System.Windows.Forms.Panel();
			m_DockLowBtn = new System.Windows.Forms.Button();
			m_DockMedBtn = new System.Windows.Forms.Button();
			m_DockHighBtn = new System.Windows.Forms.Button();
			m_DockToggleButtonPanel = new System.Windows.Forms.Panel();
			m_DockToggleBtn = new System.Windows.Forms.Button();
			m_BottomBorder = new System.Windows.Forms.Panel();
			m_ShowLineDifferencesImageList = new System.Windows.Forms.ImageList(this.components);
			m_TopBorder = new System.Windows.Forms.Panel();
			m_LineDifferencesBorder = new DevExpress.XtraEditors.PanelControl();
			m_GridMessageLabel = new System.Windows.Forms.Label();
			this.m_SqlDiffsPanel = new System.Windows.Forms.Panel();
			this.m_LineDifferencesPanel = new System.Windows.Forms.Panel();
			m_ToolTipController = new DevExpress.Utils.DefaultToolTipController(this.components);
			m_TopPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(m_CenterPanel)).BeginInit();
			m_CenterPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(m_Arrow)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(m_SourceLeftBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(m_SourceRightBox)).BeginInit();
			m_LeftButtonPanel.SuspendLayout();
			m_HelpAnchorPanel.SuspendLayout();
			m_DockButtonsPanel.SuspendLayout();
			m_DockToggleButtonPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(m_LineDifferencesBorder)).BeginInit();
			this.m_SqlDiffsPanel.SuspendLayout();
			this.m_LineDifferencesPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_LineDifferencesPanel
			//
			this.m_LineDifferencesPanel.Visible = false;
			this.m_LineDifferencesPanel.BackColor = System.Drawing.SystemColors.Window;
			this.m_LineDifferencesPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_LineDifferencesPanel.Location = new System.Drawing.Point(0, 36);
			this.m_LineDifferencesPanel.Margin = new System.Windows.Forms.Padding(4);
			this.m_LineDifferencesPanel.Name = "m_LineDifferencesPanel";
			this.m_LineDifferencesPanel.Size = new System.Drawing.Size(564, 37);
			this.m_LineDifferencesPanel.TabIndex = 1;
			this.m_LineDifferencesPanel.TabStop = false;
			this.m_LineDifferencesPanel.Visible = false;
			// 
			// m_TopPanel
			// 
			m_TopPanel.BackColor = System.Drawing.SystemColors.Control;
			m_TopPanel.ContextMenu = m_SwitchSyncDirectionContextMenu;
			m_TopPanel.Controls.Add(m_SourceRight);
			m_TopPanel.Controls.Add(m_CenterPanel);
			m_TopPanel.Controls.Add(m_SourceLeft);
			m_TopPanel.Controls.Add(m_LeftButtonPanel);
			m_TopPanel.Controls.Add(m_HelpAnchorPanel);
			m_TopPanel.Controls.Add(m_DockButtonsPanel);
			m_TopPanel.Controls.Add(m_DockToggleButtonPanel);
			m_TopPanel.Controls.Add(m_BottomBorder);
			m_TopPanel.Dock = System.Windows.Forms.DockStyle.Top;
			m_TopPanel.Location = new System.Drawing.Point(0, 1);
			m_TopPanel.Margin = new System.Windows.Forms.Padding(0);
			m_TopPanel.Name = "m_TopPanel";
			m_TopPanel.Size = new System.Drawing.Size(564, 35);
			m_TopPanel.TabIndex = 0;
			m_TopPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.TopPanel_Paint);
			// 
			// m_SwitchSyncDirectionContextMenu
			// 
			m_SwitchSyncDirectionContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            switchSyncDirectionContextMenuItem});
			// 
			// switchSyncDirectionContextMenuItem
			// 
			switchSyncDirectionContextMenuItem.Index = 0;
			switchSyncDirectionContextMenuItem.Text = "Switch synchronization direction (CTRL+D)";
			switchSyncDirectionContextMenuItem.Click += new System.EventHandler(this.switchSyncDirectionContextMenuItem_Click);
			// 
			// m_SourceRight
			// 
			m_SourceRight.AutoEllipsis = true;
			m_SourceRight.BackColor = System.Drawing.Color.Transparent;
			m_SourceRight.Dock = System.Windows.Forms.DockStyle.Fill;
			m_SourceRight.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			m_SourceRight.Location = new System.Drawing.Point(368, 0);
			m_SourceRight.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			m_SourceRight.Name = "m_SourceLabelRight";
			m_SourceRight.Size = new System.Drawing.Size(95, 34);
			m_SourceRight.TabIndex = 5;
			m_SourceRight.Text = "DB2";
			m_SourceRight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			m_SourceRight.UseCompatibleTextRendering = true;
			// 
			// m_CenterPanel
			// 
			m_CenterPanel.Appearance.BackColor = System.Drawing.Color.Transparent;
			m_CenterPanel.Appearance.Options.UseBackColor = true;
			m_CenterPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			m_CenterPanel.Controls.Add(m_Arrow);
			m_CenterPanel.Controls.Add(m_SourceLeftBox);
			m_CenterPanel.Controls.Add(m_SourceRightBox);
			m_CenterPanel.Dock = System.Windows.Forms.DockStyle.Left;
			m_CenterPanel.Location = new System.Drawing.Point(302, 0);
			m_CenterPanel.Margin = new System.Windows.Forms.Padding(2);
			m_CenterPanel.Name = "m_CenterPanel";
			m_CenterPanel.Size = new System.Drawing.Size(66, 34);
			m_CenterPanel.TabIndex = 4;
			// 
			// m_Arrow
			// 
			m_Arrow.BackColor = System.Drawing.Color.Transparent;
			m_Arrow.Dock = System.Windows.Forms.DockStyle.Fill;
			m_Arrow.Image = ((System.Drawing.Image)(resources.GetObject("m_Arrow.Image")));
			m_Arrow.Location = new System.Drawing.Point(22, 0);
			m_Arrow.Margin = new System.Windows.Forms.Padding(2);
			m_Arrow.Name = "m_Arrow";
			m_Arrow.Size = new System.Drawing.Size(22, 34);
			m_Arrow.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			m_Arrow.TabIndex = 3;
			m_Arrow.TabStop = false;
			m_Arrow.DoubleClick += new System.EventHandler(this.m_Arrow_DoubleClick);
			// 
			// m_SourceLeftBox
			// 
			m_SourceLeftBox.BackColor = System.Drawing.Color.Transparent;
			m_SourceLeftBox.Dock = System.Windows.Forms.DockStyle.Left;
			m_SourceLeftBox.Image = ((System.Drawing.Image)(resources.GetObject("m_SourceLeftBox.Image")));
			m_SourceLeftBox.Location = new System.Drawing.Point(0, 0);
			m_SourceLeftBox.Margin = new System.Windows.Forms.Padding(2);
			m_SourceLeftBox.Name = "m_SourceLeftBox";
			m_SourceLeftBox.Size = new System.Drawing.Size(22, 34);
			m_SourceLeftBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			m_SourceLeftBox.TabIndex = 2;
			m_SourceLeftBox.TabStop = false;
			// 
			// m_SourceRightBox
			// 
			m_SourceRightBox.BackColor = System.Drawing.Color.Transparent;
			m_SourceRightBox.Dock = System.Windows.Forms.DockStyle.Right;
			m_SourceRightBox.Image = ((System.Drawing.Image)(resources.GetObject("m_SourceRightBox.Image")));
			m_SourceRightBox.Location = new System.Drawing.Point(44, 0);
			m_SourceRightBox.Margin = new System.Windows.Forms.Padding(2);
			m_SourceRightBox.Name = "m_SourceRightBox";
			m_SourceRightBox.Size = new System.Drawing.Size(22, 34);
			m_SourceRightBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			m_SourceRightBox.TabIndex = 1;
			m_SourceRightBox.TabStop = false;
			// 
			// m_SourceLeft
			// 
			m_SourceLeft.AutoEllipsis = true;
			m_SourceLeft.BackColor = System.Drawing.Color.Transparent;
			m_SourceLeft.Dock = System.Windows.Forms.DockStyle.Left;
			m_SourceLeft.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			m_SourceLeft.Location = new System.Drawing.Point(211, 0);
			m_SourceLeft.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			m_SourceLeft.Name = "m_SourceLabelLeft";
			m_SourceLeft.Size = new System.Drawing.Size(91, 34);
			m_SourceLeft.TabIndex = 3;
			m_SourceLeft.Text = "DB1";
			m_SourceLeft.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			m_SourceLeft.UseCompatibleTextRendering = true;
			// 
			// m_LeftButtonPanel
			//
			m_LeftButtonPanel.BackColor = Color.Transparent;
			m_LeftButtonPanel.Dock = DockStyle.Left;
			m_LeftButtonPanel.Location = new System.Drawing.Point(0, 0);
			m_LeftButtonPanel.Margin = new System.Windows.Forms.Padding(0);
			m_LeftButtonPanel.Name = "m_LeftButtonPanel";
			m_LeftButtonPanel.Padding = new Padding(2,3,0,2);
			m_LeftButtonPanel.Size = new System.Drawing.Size(211, 34);
			m_LeftButtonPanel.TabIndex = 0;			
			// 
			// m_HelpAnchorPanel
			// 
			m_HelpAnchorPanel.BackColor = System.Drawing.Color.Transparent;
			m_HelpAnchorPanel.Controls.Add(m_HelpAnchorObjectDifferences);
			m_HelpAnchorPanel.Dock = System.Windows.Forms.DockStyle.Right;
			m_HelpAnchorPanel.Location = new System.Drawing.Point(463, 0);
			m_HelpAnchorPanel.Name = "m_HelpAnchorPanel";
			m_HelpAnchorPanel.Size = new System.Drawing.Size(21, 34);
			m_HelpAnchorPanel.TabIndex = 9;
			// 
			// m_HelpAnchorObjectDifferences
			// 
			m_HelpAnchorObjectDifferences.BackColor = System.Drawing.Color.Transparent;
			m_HelpAnchorObjectDifferences.Cursor = System.Windows.Forms.Cursors.Hand;
			m_HelpAnchorObjectDifferences.Location = new System.Drawing.Point(3, 8);
			m_HelpAnchorObjectDifferences.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
			m_HelpAnchorObjectDifferences.MaximumSize = new System.Drawing.Size(16, 16);
			m_HelpAnchorObjectDifferences.MinimumSize = new System.Drawing.Size(16, 16);
			m_HelpAnchorObjectDifferences.Name = "m_HelpAnchorObjectDifferences";
			m_HelpAnchorObjectDifferences.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
			m_HelpAnchorObjectDifferences.Size = new System.Drawing.Size(16, 16);
			m_HelpAnchorObjectDifferences.TabIndex = 3;
			// 
			// m_DockButtonsPanel
			// 
			m_DockButtonsPanel.BackColor = System.Drawing.Color.Transparent;
			m_DockButtonsPanel.Controls.Add(m_DockLowBtn);
			m_DockButtonsPanel.Controls.Add(m_DockMedBtn);
			m_DockButtonsPanel.Controls.Add(m_DockHighBtn);
			m_DockButtonsPanel.Dock = System.Windows.Forms.DockStyle.Right;
			m_DockButtonsPanel.Location = new System.Drawing.Point(484, 0);
			m_DockButtonsPanel.Name = "m_DockButtonsPanel";
			m_DockButtonsPanel.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
			m_DockButtonsPanel.Size = new System.Drawing.Size(51, 34);
			m_DockButtonsPanel.TabIndex = 12;
			// 
			// m_DockLowBtn
			// 
			m_DockLowBtn.BackColor = System.Drawing.SystemColors.Control;
			m_DockLowBtn.Location = new System.Drawing.Point(1, 6);
			m_DockLowBtn.Name = "m_DockLowBtn";
			m_DockLowBtn.Size = new System.Drawing.Size(15, 22);
			m_DockLowBtn.TabIndex = 4;
			m_DockLowBtn.UseVisualStyleBackColor = true;
			m_DockLowBtn.Click += new System.EventHandler(this.m_DockLowBtn_Click);
			// 
			// m_DockMedBtn
			// 
			m_DockMedBtn.BackColor = System.Drawing.SystemColors.Control;
			m_DockMedBtn.Location = new System.Drawing.Point(18, 6);
			m_DockMedBtn.Name = "m_DockMedBtn";
			m_DockMedBtn.Size = new System.Drawing.Size(15, 22);
			m_DockMedBtn.TabIndex = 5;
			m_DockMedBtn.UseVisualStyleBackColor = true;
			m_DockMedBtn.Click += new System.EventHandler(this.m_DockMedBtn_Click);
			// 
			// m_DockHighBtn
			// 
			m_DockHighBtn.BackColor = System.Drawing.SystemColors.Control;
			m_DockHighBtn.Location = new System.Drawing.Point(35, 6);
			m_DockHighBtn.Name = "m_DockHighBtn";
			m_DockHighBtn.Size = new System.Drawing.Size(15, 22);
			m_DockHighBtn.TabIndex = 6;
			m_DockHighBtn.UseVisualStyleBackColor = true;
			m_DockHighBtn.Click += new System.EventHandler(this.m_DockHighBtn_Click);
			// 
			// m_DockToggleButtonPanel
			// 
			m_DockToggleButtonPanel.BackColor = System.Drawing.Color.Transparent;
			m_DockToggleButtonPanel.Controls.Add(m_DockToggleBtn);
			m_DockToggleButtonPanel.Dock = System.Windows.Forms.DockStyle.Right;
			m_DockToggleButtonPanel.Location = new System.Drawing.Point(535, 0);
			m_DockToggleButtonPanel.Name = "m_DockToggleButtonPanel";
			m_DockToggleButtonPanel.Size = new System.Drawing.Size(29, 34);
			m_DockToggleButtonPanel.TabIndex = 13;
			// 
			// m_DockToggleBtn
			// 
			m_DockToggleBtn.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			m_DockToggleBtn.BackColor = System.Drawing.SystemColors.Control;
			m_DockToggleBtn.Location = new System.Drawing.Point(2, 6);
			m_DockToggleBtn.Name = "m_DockToggleBtn";
			m_DockToggleBtn.Size = new System.Drawing.Size(24, 22);
			m_DockToggleBtn.TabIndex = 7;
			m_DockToggleBtn.UseVisualStyleBackColor = true;
			m_DockToggleBtn.Click += new System.EventHandler(this.m_DockToggleBtn_Click);
			// 
			// m_BottomBorder
			// 
			m_BottomBorder.BackColor = System.Drawing.SystemColors.ActiveBorder;
			m_BottomBorder.Dock = System.Windows.Forms.DockStyle.Bottom;
			m_BottomBorder.Location = new System.Drawing.Point(0, 34);
			m_BottomBorder.Name = "m_BottomBorder";
			m_BottomBorder.Size = new System.Drawing.Size(564, 1);
			m_BottomBorder.TabIndex = 10;
			// 
			// m_ShowLineDifferencesImageList
			// 
			m_ShowLineDifferencesImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ShowLineDifferencesImageList.ImageStream")));
			m_ShowLineDifferencesImageList.TransparentColor = System.Drawing.Color.Transparent;
			m_ShowLineDifferencesImageList.Images.SetKeyName(0, "LineDifferenceLeftToRight.png");
			m_ShowLineDifferencesImageList.Images.SetKeyName(1, "LineDifferenceRightToLeft.png");
			// 
			// m_TopBorder
			// 
			m_TopBorder.BackColor = System.Drawing.SystemColors.ActiveBorder;
			m_TopBorder.Dock = System.Windows.Forms.DockStyle.Top;
			m_TopBorder.Location = new System.Drawing.Point(0, 0);
			m_TopBorder.Margin = new System.Windows.Forms.Padding(0);
			m_TopBorder.Name = "m_TopBorder";
			m_TopBorder.Size = new System.Drawing.Size(564, 1);
			m_TopBorder.TabIndex = 8;
			// 
			// m_LineDifferencesBorder
			//
			m_LineDifferencesBorder.Appearance.BackColor = System.Drawing.SystemColors.ActiveBorder;
			m_LineDifferencesBorder.Appearance.BackColor2 = System.Drawing.SystemColors.ControlDark;
			m_LineDifferencesBorder.Appearance.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			m_LineDifferencesBorder.Appearance.Options.UseBackColor = true;
			m_LineDifferencesBorder.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			m_LineDifferencesBorder.Dock = System.Windows.Forms.DockStyle.Top;
			m_LineDifferencesBorder.Location = new System.Drawing.Point(0, 73);
			m_LineDifferencesBorder.Margin = new System.Windows.Forms.Padding(2);
			m_LineDifferencesBorder.Name = "m_LineDifferencesBorder";
			m_LineDifferencesBorder.Size = new System.Drawing.Size(564, 2);
			m_LineDifferencesBorder.TabIndex = 5;
			// 
			// m_GridMessageLabel
			//
			m_GridMessageLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			m_GridMessageLabel.AutoSize = true;
			m_GridMessageLabel.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			m_GridMessageLabel.Location = new System.Drawing.Point(163, 89);
			m_GridMessageLabel.Name = "m_GridMessageLabel";
			m_GridMessageLabel.Size = new System.Drawing.Size(238, 13);
			m_GridMessageLabel.TabIndex = 6;
			m_GridMessageLabel.TextAlign = ContentAlignment.MiddleCenter;
			//
			// m_SqlDiffsPanel
			//
			m_SqlDiffsPanel.Controls.Add(m_GridMessageLabel);
			m_SqlDiffsPanel.Dock = DockStyle.Fill;
			m_SqlDiffsPanel.Location = new System.Drawing.Point(0, 75);
			m_SqlDiffsPanel.Name = "m_SqlDiffsPanel";
			m_SqlDiffsPanel.Size = new System.Drawing.Size(564, 191);
			m_SqlDiffsPanel.TabIndex = 9;
			//
			// m_ToolTipController
			//
			m_ToolTipController.DefaultController.AutoPopDelay = 60000;
			m_ToolTipController.DefaultController.ToolTipType = DevExpress.Utils.ToolTipType.Standard;
			
			// 
			// ObjectDifferenceViewer
			// 			
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_SqlDiffsPanel);
			this.Controls.Add(m_LineDifferencesBorder);
			this.Controls.Add(this.m_LineDifferencesPanel);
			this.Controls.Add(m_TopPanel);
			this.Controls.Add(m_TopBorder);
			this.DoubleBuffered = true;
			this.Margin = new System.Windows.Forms.Padding(2);
			this.Name = "ObjectDifferenceViewer";
			this.Size = new System.Drawing.Size(564, 266);
			m_TopPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(m_CenterPanel)).EndInit();
			m_CenterPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(m_Arrow)).EndInit();
			((System.ComponentModel.ISupportInitialize)(m_SourceLeftBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(m_SourceRightBox)).EndInit();
			m_LeftButtonPanel.ResumeLayout(false);
			m_HelpAnchorPanel.ResumeLayout(false);
			m_DockButtonsPanel.ResumeLayout(false);
			m_DockToggleButtonPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(m_LineDifferencesBorder)).EndInit();
			this.m_SqlDiffsPanel.ResumeLayout(false);
			this.m_SqlDiffsPanel.PerformLayout();
			this.m_LineDifferencesPanel.ResumeLayout(false);
			this.m_LineDifferencesPanel.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion



		#region IControl

		/// <summary>
		/// These explicit interface members forward to the inherited Control members.
		/// </summary>
		event PaintEventHandler IControl.Paint
		{ add { Paint += value; } remove { Paint -= value; } }

		event EventHandler IControl.SizeChanged
		{ add { SizeChanged += value; } remove { SizeChanged -= value; } }

		Control IControl.Parent { get { return Parent; } }
		
		Size IControl.Size { get { return Size; } set { Size = value; } }
		
		Point IControl.Location { get { return Location; } set { Location = value; } }

		Padding IControl.Margin { get { return Margin; } set { Margin = value; } }

		string IControl.Name { get { return Name; } set { Name = value; } }

		int IControl.TabIndex { get { return TabIndex; } set { TabIndex = value; } }

		bool IControl.Visible { get { return Visible; } set { Visible = value; } }

		bool IControl.Focus() 
		{
			return Focus();
		}
		
		#endregion
		
		protected ObjectDifferenceViewerFrame()
		{
			// This call is required by the Windows.Forms Designer.
			SetStyle( ControlStyles.DoubleBuffer, true );
			SetStyle( ControlStyles.ContainerControl, true );
			// InitializeComponent must run before the images and tooltips are set, because it
			// creates the buttons they apply to. The images are skipped when no repository exists,
			// and the buttons then stay blank.
			InitializeComponent();

			if (ApplicationConfiguration.ImageRepository != null)
			{
				m_HelpAnchorObjectDifferences.HelpText = ApplicationConfiguration.Help.HelpText_ObjectDifferences;
				m_DockLowBtn.Image = ApplicationConfiguration.ImageRepository.smallWindow;
				m_DockMedBtn.Image = ApplicationConfiguration.ImageRepository.mediumWindow;
				m_DockHighBtn.Image = ApplicationConfiguration.ImageRepository.largeWindow;
				m_DockToggleBtn.Image = ApplicationConfiguration.ImageRepository.dockToggle;
			}

			m_ToolTipController.SetToolTip(m_DockLowBtn, ObjectDifferencesViewerFrameStrings.TooltipDockLow);
			m_ToolTipController.SetToolTip(m_DockMedBtn, ObjectDifferencesViewerFrameStrings.TooltipDockMedium);
			m_ToolTipController.SetToolTip(m_DockHighBtn, ObjectDifferencesViewerFrameStrings.TooltipDockTop);
			CenterGridLabel();
			m_ToolTipController.SetToolTip(m_DockToggleBtn, ObjectDifferencesViewerFrameStrings.TooltipDockButton );

			// The direction subscription is added last, once every control the handler touches
			// exists. Dispose removes it.
			ApplicationConfiguration.SynchronizationDirectionChanged += ApplicationConfiguration_SynchronizationDirectionChanged;
			Refresh4();
		}

		/// <summary>
		/// Stays null until a difference is loaded, and goes back to null after
		/// ShowGridMessageText. The direction handler and Difference read it.
		/// </summary>
		private IDifference m_LoadedDifference;

		/// <summary>
		/// Set only in HandleSyncDirection. Until that first runs, it holds the enum's default
		/// value, which the header paint uses.
		/// </summary>
		private UISyncDirection m_CurrentDirection;
		
		private EventHandler m_ChangeDock;
		private EventHandler<ChangeDockSizeEventArgs> m_ChangeDockSize;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel m_TopPanel;
		private DevExpress.XtraEditors.PanelControl m_CenterPanel;
		private ZalriLio.SQLToolsUI.Common.EllipseLabel m_SourceRight;
		private System.Windows.Forms.PictureBox m_Arrow;
		private System.Windows.Forms.PictureBox m_SourceLeftBox;
		private System.Windows.Forms.PictureBox m_SourceRightBox;
		private ZalriLio.SQLToolsUI.Common.EllipseLabel m_SourceLeft;
		private System.Windows.Forms.ImageList m_ShowLineDifferencesImageList;
		private System.Windows.Forms.Label m_GridMessageLabel;
		private System.Windows.Forms.Panel m_TopBorder;
		private System.Windows.Forms.Panel m_DockButtonsPanel;
		private System.Windows.Forms.Button m_DockLowBtn;
		private System.Windows.Forms.Button m_DockMedBtn;
		private System.Windows.Forms.Button m_DockHighBtn;
		private System.Windows.Forms.Button m_DockToggleBtn;
		private System.Windows.Forms.Panel m_HelpAnchorPanel;
		private System.Windows.Forms.Panel m_BottomBorder;
		private System.Windows.Forms.Panel m_DockToggleButtonPanel;
		private ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor m_HelpAnchorObjectDifferences;
		private System.Windows.Forms.Panel m_LeftButtonPanel;
		private System.Windows.Forms.Panel m_SqlDiffsPanel;
		private System.Windows.Forms.Panel m_LineDifferencesPanel;
		private System.Windows.Forms.ContextMenu m_SwitchSyncDirectionContextMenu;
		private System.Windows.Forms.MenuItem switchSyncDirectionContextMenuItem;
		private DevExpress.Utils.DefaultToolTipController m_ToolTipController;
		private DevExpress.XtraEditors.PanelControl m_LineDifferencesBorder;
	}
}
