using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using App.Controls;
using App.Diagram;
using App.ProjectDialogs;
using DevExpress.XtraBars;
using ZalriLio.DependencyViewer.Graph;
using ZalriLio.DependencyViewer.UI.Diagram;

namespace App.Core
{
	/// <summary>
	/// The main window (AppHost.MainForm). Written for this build from its callers; the original
	/// form is in no file. It hosts the file menu (FileMenuControl, under the File button), the
	/// warning banner, the list of the diagram's objects and the diagram's work area, whose graph
	/// panel every project's diagram draws on, and the project menu: editing the project
	/// (EditProjectForm), adding objects (AddObjectsToProjectForm), reloading and the PDF export,
	/// which nothing else in the tree opens. Actions are allowed only while the product licence
	/// lets the product run. The window is watched by SsmsIntegration, whose first-shown work makes
	/// a new project, applies the start's contexts and checks the licence (closing the window when
	/// the product may not run); a project file named on the command line opens after that work,
	/// behind the licence.
	/// </summary>
	internal class DependencyViewerForm : Form
	{
		private static readonly ResourceStrings resourceStrings = AppHost.CreateResourceStrings("Forms.DependencyViewerForm");

		private readonly BarManager barManager;

		private readonly FileMenuControl fileMenu;

		private readonly TipBanner warningBanner;

		private readonly GraphNodeListControl nodeList;

		private readonly GraphWorkArea workArea;

		private readonly VisualTheme theme = new VisualTheme();

		private readonly ToolStripMenuItem editProjectItem;

		private readonly ToolStripMenuItem addObjectsItem;

		private readonly ToolStripMenuItem reloadItem;

		private readonly ToolStripMenuItem exportPdfItem;

		public DependencyViewerForm(LoggingUiProvider loggingUiProvider)
		{
			Text = AppHost.ProductName;
			ClientSize = new Size(1024, 720);
			StartPosition = FormStartPosition.CenterScreen;
			barManager = new BarManager { Form = this };
			workArea = new GraphWorkArea { Dock = DockStyle.Fill };
			nodeList = new GraphNodeListControl { Dock = DockStyle.Left, Width = 260 };
			warningBanner = new TipBanner { Dock = DockStyle.Top, Visible = false };
			warningBanner.CloseClick += delegate { CloseWarning(); };
			fileMenu = new FileMenuControl();
			fileMenu.NewClick += delegate { AppHost.NewProject(this); };
			fileMenu.NewGraphClick += delegate { AppHost.NewProject(this); };
			fileMenu.OpenClick += delegate { AppHost.ShowOpenProjectDialog(this); };
			fileMenu.OpenMRU += delegate(object sender, LinkClickedEventArgs e) { AppHost.LoadProject(this, e.LinkText); };
			fileMenu.SaveClick += delegate { AppHost.SaveProject(this); };
			fileMenu.SaveAsClick += delegate { AppHost.SaveProjectAs(this); };
			fileMenu.PrintClick += delegate { AppHost.PrintDiagram(this); };
			fileMenu.ExportImageClick += delegate { AppHost.ExportImage(this); };
			fileMenu.ExportXMLClick += delegate { AppHost.ExportXml(this); };
			fileMenu.CloseClick += delegate { AppHost.ConfirmCloseProject(this); };
			fileMenu.ExitClick += delegate { Close(); };
			ToolStripDropDown fileDropDown = new ToolStripDropDown();
			fileDropDown.Items.Add(new ToolStripControlHost(fileMenu));
			ToolStrip toolStrip = new ToolStrip { Dock = DockStyle.Top };
			toolStrip.Items.Add(new ToolStripDropDownButton(resourceStrings["File"]) { DropDown = fileDropDown });
			editProjectItem = new ToolStripMenuItem(resourceStrings["EditProject"], null, delegate { EditProject(); });
			addObjectsItem = new ToolStripMenuItem(resourceStrings["AddObjects"], null, delegate { ShowAddObjects(); });
			reloadItem = new ToolStripMenuItem(resourceStrings["Reload"], null, delegate { AppHost.ReloadProject(); });
			exportPdfItem = new ToolStripMenuItem(resourceStrings["ExportPdf"], null, delegate { AppHost.ExportPdf(this, AppHost.ExportOptions.BothOptions); });
			ToolStripDropDownButton projectButton = new ToolStripDropDownButton(resourceStrings["Project"]);
			projectButton.DropDownItems.AddRange(new ToolStripItem[] { editProjectItem, addObjectsItem, reloadItem, new ToolStripSeparator(), exportPdfItem });
			toolStrip.Items.Add(projectButton);
			Controls.Add(workArea);
			Controls.Add(new Splitter { Dock = DockStyle.Left });
			Controls.Add(nodeList);
			Controls.Add(warningBanner);
			Controls.Add(toolStrip);
			AppHost.ProjectChanged += OnProjectChanged;
			workArea.GraphPanel.NodeContextMenu += OnNodeContextMenu;
			Application.Idle += OnIdle;
			SsmsIntegration.WatchFormVisibility(this);
		}

		/// <summary>The panel every project's diagram draws on (Project2.ResetDiagram, LoadFromFile).</summary>
		public GraphPanel GraphPanel
		{
			get { return workArea.GraphPanel; }
		}

		/// <summary>The menu manager the diagram builds its context menus with.</summary>
		public BarManager BarManager
		{
			get { return barManager; }
		}

		public VisualTheme Theme
		{
			get { return theme; }
		}

		/// <summary>
		/// Set while a long operation runs (loading, mapping objects); the idle refresh of the
		/// commands waits until it is cleared.
		/// </summary>
		public bool DisableIdleProcessing { get; set; }

		/// <summary>
		/// Whether the toolbars, menus and grids may act: only while the product licence lets the
		/// product run (licensed or in trial).
		/// </summary>
		public bool IsActionAllowedMaster
		{
			get
			{
				return AppHost.DependencyViewerProductLicence != null && AppHost.DependencyViewerProductLicence.ProductMayRun;
			}
		}

		/// <summary>
		/// Runs a diagram command by name (the diagram's context menu items): the selection
		/// commands, hiding and showing, and removal from the project.
		/// </summary>
		public void ExecuteCommand(string command)
		{
			if (AppHost.Project == null || !IsActionAllowedMaster)
			{
				return;
			}
			DiagramController controller = AppHost.Project.Diagram.Controller;
			switch (command)
			{
				case "SELECTALL":
					controller.SelectAllNodes(SortColumn.Default);
					break;
				case "SELECTNONE":
					controller.ClearSelection();
					break;
				case "SELECTCONNECTED":
					controller.SelectConnectedNodes(false);
					break;
				case "INVERTSELECT":
					controller.InvertSelection();
					break;
				case "SELECTSAMETYPE":
					controller.SelectNodesOfSameObjectType(SortColumn.Default);
					break;
				case "SELECTSAMEOWNER":
					controller.SelectNodesOfSameOwner(SortColumn.Default);
					break;
				case "SELECTSAMEDATABASE":
					controller.SelectNodesOfSameDatabase(SortColumn.Default);
					break;
				case "SELECTINDEPENDENT":
					controller.SelectIsolatedNodes(SortColumn.Default);
					break;
				case "HIDE":
					controller.HideSelectedNodes();
					break;
				case "SHOWHIDDEN":
					controller.ShowAllNodes();
					break;
				case "REMOVEFROMPROJECT":
					controller.RemoveSelectedNodes();
					break;
			}
		}

		/// <summary>
		/// Brings the title, the file menu's commands and the work area's toolbar up to the
		/// current project: saving, printing and exporting need a project and the licence.
		/// </summary>
		public void UpdateCommandStates()
		{
			Project2 project = AppHost.Project;
			Text = project == null ? AppHost.ProductName : string.Format(resourceStrings["TitleFormat"], project.Name, project.IsDirty ? "*" : string.Empty, AppHost.ProductName);
			bool projectActions = project != null && IsActionAllowedMaster;
			fileMenu.SaveButton.Enabled = projectActions;
			fileMenu.SaveAsButton.Enabled = projectActions;
			fileMenu.PrintButton.Enabled = projectActions;
			fileMenu.ExportButton.Enabled = projectActions;
			fileMenu.CloseButton.Enabled = project != null;
			fileMenu.NewButton.Enabled = IsActionAllowedMaster;
			fileMenu.OpenButton.Enabled = IsActionAllowedMaster;
			editProjectItem.Enabled = projectActions;
			addObjectsItem.Enabled = projectActions;
			reloadItem.Enabled = projectActions;
			exportPdfItem.Enabled = projectActions;
			workArea.UpdateToolbarState();
		}

		/// <summary>
		/// Edits the project's servers, databases and logins (EditProjectForm); its Retry answer
		/// (the create button) asks for the diagram to be built from them as well, which the
		/// project's start progress (Project2.StartProgress) does on the work area's panel.
		/// </summary>
		private void EditProject()
		{
			// The edit dialog saves the project to its file (Project2.SaveToDisk): a new project is
			// given one first.
			if (AppHost.Project.IsNewProject && !AppHost.SaveProjectAs(this))
			{
				return;
			}
			if (EditProjectForm.ShowEditDialog(this, AppHost.Project) == DialogResult.Retry)
			{
				Project2.StartProgress.Start(AppHost.Project, this, GraphPanel);
			}
			RefreshViews();
		}

		/// <summary>
		/// Adds objects from the project's databases to its diagram (AddObjectsToProjectForm), then
		/// brings the views up to them.
		/// </summary>
		private void ShowAddObjects()
		{
			using (AddObjectsToProjectForm form = new AddObjectsToProjectForm())
			{
				form.ShowDialog(this);
			}
			RefreshViews();
		}

		/// <summary>Redraws the object list and the diagram after the options changed.</summary>
		public void RefreshViews()
		{
			nodeList.Refresh();
			workArea.Invalidate(true);
		}

		/// <summary>The object list's connection columns follow the diagram's edges.</summary>
		public void UpdateConnectColumnNames()
		{
			nodeList.Refresh();
		}

		/// <summary>Closes the warning banner when a layout starts or the diagram's nodes change.</summary>
		public void CloseWarning()
		{
			warningBanner.Visible = false;
		}

		/// <summary>
		/// Called after nodes are removed from the project. No undo list is kept in this build
		/// (no file holds one), so there is nothing to clear.
		/// </summary>
		public void ClearUndoHistory()
		{
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (AppHost.StartupProjectFile != null)
			{
				// Opened after SsmsIntegration's first-shown work (its new project and licence check).
				EventHandler load = null;
				load = delegate
				{
					SsmsIntegration.FormFirstVisible -= load;
					BeginInvoke(new MethodInvoker(delegate
					{
						if (!IsDisposed && IsActionAllowedMaster)
						{
							AppHost.LoadProject(this, AppHost.StartupProjectFile);
						}
					}));
				};
				SsmsIntegration.FormFirstVisible += load;
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (!AppHost.ConfirmCloseProject(this))
			{
				e.Cancel = true;
			}
			base.OnFormClosing(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				AppHost.ProjectChanged -= OnProjectChanged;
				Application.Idle -= OnIdle;
				barManager.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// A right-click on a diagram node opens the diagram's context menu, as a right-click in
		/// the object list does: a node not yet selected becomes the selection first.
		/// </summary>
		private void OnNodeContextMenu(object sender, App.Graph.NodeEdgesEventArgs e)
		{
			if (AppHost.Project == null)
			{
				return;
			}
			if (!e.Node.IsSelected)
			{
				AppHost.Project.Diagram.Controller.ClearSelection();
				AppHost.Project.Diagram.Controller.SelectNodesByFilter(new object[] { e.Node }, SortColumn.Extended);
			}
			AppHost.Project.Diagram.ShowContextMenu();
		}

		private void OnProjectChanged(object sender, EventArgs e)
		{
			UpdateCommandStates();
		}

		private void OnIdle(object sender, EventArgs e)
		{
			if (!DisableIdleProcessing)
			{
				UpdateCommandStates();
			}
		}

		/// <summary>The window theme the lists draw their group buttons with.</summary>
		internal class VisualTheme
		{
			public bool IsLoaded
			{
				get { return Application.RenderWithVisualStyles; }
			}

			public void DrawExpandButton(IntPtr hdc, Rectangle bounds, bool expanded)
			{
				using (Graphics graphics = Graphics.FromHdc(hdc))
				{
					if (VisualStyleRenderer.IsSupported)
					{
						new VisualStyleRenderer(expanded ? VisualStyleElement.TreeView.Glyph.Opened : VisualStyleElement.TreeView.Glyph.Closed).DrawBackground(graphics, bounds);
						return;
					}
					Rectangle box = new Rectangle(bounds.X + (bounds.Width - 9) / 2, bounds.Y + (bounds.Height - 9) / 2, 8, 8);
					graphics.FillRectangle(SystemBrushes.Window, box);
					graphics.DrawRectangle(SystemPens.ControlDark, box);
					graphics.DrawLine(SystemPens.ControlText, box.Left + 2, box.Top + 4, box.Right - 2, box.Top + 4);
					if (!expanded)
					{
						graphics.DrawLine(SystemPens.ControlText, box.Left + 4, box.Top + 2, box.Left + 4, box.Bottom - 2);
					}
				}
			}
		}
	}
}
