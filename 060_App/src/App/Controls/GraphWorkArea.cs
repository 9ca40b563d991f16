/*
 * A user control that hosts a graph panel with a header toolbar and a selection toolbar, and
 * switches between showing the graph and an alternative panel with a progress spinner or a status
 * message. Layouts start from the layout combo or the reapply button through the project's diagram
 * controller. The layout manager's events drive the IsApplyingLayout flag and the progress
 * display, and the completion and failure events are marshalled to the UI thread with BeginInvoke.
 * All event wiring happens in InitLayout, so the toolbars and layout events do nothing before the
 * control is laid out. UpdateToolbarState recomputes every button's enabled and checked state from
 * the project, the selection and IsApplyingLayout.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using DevExpress.XtraBars;
using ZalriLio.DependencyViewer.Graph;
using ZalriLio.DependencyViewer.UsageReporting;
namespace App.Controls
{
    using App.Core;
    using Animation;
    using App.Diagram;
    using Radar;

    /// <summary>
    /// This is the main work area for the graph.
    /// </summary>
    class GraphWorkArea : UserControl
    {
        /// <summary>
        /// Hidden from designer serialization, so the designer does not write this read-only panel
        /// into generated code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] 
        public GraphPanel GraphPanel 
        {
            get { return graphPanel; }
        }

        /// <summary>
        /// Pass-through to the header toolbar's label, also kept out of designer serialization.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] 
        public string Label 
        {
            get { return headerToolbarControl.Label; }
            set
            {
                headerToolbarControl.Label = value; 
            }
        }

        /// <summary>
        /// Disposes the components container only when disposing is true; base.Dispose then handles
        /// the control and its children.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Read by RefreshVisiblePanels so that ShowGraphPanel, and its usage report, is not
        /// repeated while the graph is already visible.
        /// </summary>
        public bool IsGraphPanelShown
        {
            get { return graphPanel.Visible; }
        }

        /// <summary>
        /// Guard for StartLayoutSequence: set there and in OnLayoutStarted, and cleared only by
        /// OnLayoutSequenceFinished and _OnLayoutFailed.
        /// </summary>
        public bool IsApplyingLayout
        {
            get { return isApplyingLayout; }
            private set 
            { 
                isApplyingLayout = value; 
            }
        }

        /// <summary>
        /// Returns a new two-element array on each call, with the header toolbar first and the
        /// selection toolbar second.
        /// </summary>
        public IEnumerable Toolbars 
        {
            get 
            { 
                return new Object[] 
                    {
                        headerToolbarControl.ToolbarContainer.Toolbar, 
                        selectionToolbarControl.ToolbarContainer.Toolbar
                    }; 
            }
        }

        /// <summary>
        /// Refills the layout combo with the algorithms the project allows, then selects the
        /// current algorithm, or the default if the current one is unset or not allowed. Does
        /// nothing in design mode.
        /// </summary>
        public void RebuildLayoutCombo() 
        {
            if (this.DesignMode)
                return;

            // Remember the current selection so that we can revert later if the selection is 
            // invalid for the current layout
            IAlgorithmInfo layoutAlgo = headerToolbarControl.ToolbarContainer.GetLayoutValue() as IAlgorithmInfo;

            // Cleared first so that repeated rebuilds do not add duplicate entries.
            headerToolbarControl.ToolbarContainer.ClearLayoutItems();

            // Items are added inside Begin/EndComboUpdate so the combo is not redrawn, and
            // may not raise selection events, once per item.
            headerToolbarControl.ToolbarContainer.BeginComboUpdate();

            // Add all layout algorithms to the combo
            foreach(IAlgorithmInfo algo in graphPanel.LayoutManager.SupportedAlgorithms)
            {
                // With no project, IsAlgorithmSelectable returns true, so every supported
                // algorithm is listed.
                if (IsAlgorithmSelectable(algo))
                {
                    headerToolbarControl.ToolbarContainer.AddLayoutItem(algo.Name,
                        AppHost.Images.Controls["Dependencies_Small"], algo);
                }
            }
            headerToolbarControl.ToolbarContainer.EndComboUpdate();


            // Find the currently selected item
            IAlgorithmInfo current = graphPanel.LayoutManager.CurrentAlgorithm;
            // Example: the current algorithm is one the project now forbids, so the default is put
            // in the combo instead.
            if (current == null || !IsAlgorithmSelectable(current))
                current = graphPanel.LayoutManager.DefaultAlgorithm;

            headerToolbarControl.ToolbarContainer.SetLayoutValue(current);

            // Display a message if the selected algorithm isn't valid.
            if (layoutAlgo != null && !IsAlgorithmSelectable(layoutAlgo) && layoutAlgo != current 
                && graphPanel.LayoutManager.CurrentAlgorithm != null) 
            {
                // Shown only when the combo's previous value exists, is now forbidden, differs
                // from the value just chosen, and the manager has a current algorithm. The message
                // names the manager's current algorithm, which can differ from the value put in
                // the combo.
                MessageBox.Show(AppHost.MainForm, string.Format(resources["LayoutChangedFromUnpermittedLayoutX"],
                    graphPanel.LayoutManager.CurrentAlgorithm.Name), AppHost.ApplicationName);
            }
        }

        /// <summary>
        /// Each flag ANDs in bIsActionAllowed, so nothing is enabled while the main form is
        /// missing, it disallows actions, or the diagram has no nodes.
        /// </summary>
        public void UpdateToolbarState()
        {
            // Selection based actions
            bool bHaveProject = AppHost.Project != null;
            bool bIsActionAllowed = AppHost.MainForm != null && AppHost.MainForm.IsActionAllowedMaster;
            // bHaveProject comes first so that the && short-circuits before AppHost.Project is
            // dereferenced.
            bool bHaveSelection = bHaveProject && AppHost.Project.Diagram.Controller.SelectedCount > 0;
            bool bHaveSelectableNodes = bHaveProject && AppHost.Project.Diagram.Controller.NodeCount > 0;

            // Nothing can be done with the diagram while it has no nodes
            bIsActionAllowed = bIsActionAllowed && bHaveSelectableNodes;

            bool bDeselectEnabled = bHaveSelection;
            // Example: 5 nodes with 3 selected enables Select All; 5 nodes with 5 selected
            // disables it.
            bool bSelectAllEnabled = bHaveProject && bHaveSelectableNodes && 
                AppHost.Project.Diagram.Controller.SelectedCount != AppHost.Project.Diagram.Controller.NodeCount;

            // Show Hidden is enabled only while at least one node is hidden.
            bool bShowAllEnabled = bHaveProject && AppHost.Project.Diagram.Controller.HiddenNodeCount > 0;


            SelectionToolbarContainer selectionContainer = selectionToolbarControl.ToolbarContainer;
            HeaderToolbarContainer headerContainer = headerToolbarControl.ToolbarContainer;

            bool bZoomButtonsEnabled = bHaveProject && bIsActionAllowed;
            bool bPanButtonsEnabled = bIsActionAllowed;
            // Reapply and the layout combo are disabled while a layout runs, which matches the
            // early return in StartLayoutSequence.
            bool bReapplyButtonEnabled = bHaveProject && !IsApplyingLayout && bIsActionAllowed;
            bool bLayoutComboEnabled = bHaveProject && !IsApplyingLayout && bIsActionAllowed;

            headerContainer.ButtonZoomIn.Enabled = bHaveProject && bZoomButtonsEnabled;
            headerContainer.ButtonZoomOut.Enabled = bHaveProject && bZoomButtonsEnabled;
            headerContainer.ButtonZoomToFit.Enabled = bHaveProject && bZoomButtonsEnabled;
            headerContainer.ButtonPan.Enabled = bPanButtonsEnabled;
            headerContainer.ButtonZoomToFitMarquee.Enabled = bPanButtonsEnabled;
            headerContainer.ButtonReapplyLayout.Enabled = bHaveProject && bReapplyButtonEnabled;
            headerContainer.LayoutCombo.Enabled = bHaveProject && bLayoutComboEnabled;

            // Pan and marquee zoom are checked from the single DefaultDragBehaviour value, so at
            // most one of them is checked; a behaviour that is neither Scroll nor Zoom leaves both
            // unchecked.
            headerContainer.ButtonPan.Checked = bPanButtonsEnabled && bHaveProject && GraphPanel.DefaultDragBehaviour == DragBehaviour.Scroll;
            headerContainer.ButtonZoomToFitMarquee.Checked = bPanButtonsEnabled && bHaveProject && GraphPanel.DefaultDragBehaviour == DragBehaviour.Zoom;
            headerContainer.ButtonShowConstraintsAsObjects.Enabled = bHaveProject && bIsActionAllowed;
            headerContainer.ButtonFileGroupDependencies.Enabled = bHaveProject && bIsActionAllowed;
            headerContainer.ButtonTableColumnNames.Enabled = bHaveProject && bIsActionAllowed;
            // The constraints and file-group buttons are checked when their options are false, so
            // checked means "shown"; column names maps directly.
            headerContainer.ButtonShowConstraintsAsObjects.Checked = bHaveProject && !AppHost.Project.Options.ShowConstraintsAsDependencies;
            headerContainer.ButtonFileGroupDependencies.Checked = bHaveProject && !AppHost.Project.Options.HideFileGroupDependencies; ;
            headerContainer.ButtonTableColumnNames.Checked = bHaveProject && AppHost.Project.Options.ShowColumnNames;; ;

            selectionContainer.ButtonSelectAll.Enabled = bSelectAllEnabled && bIsActionAllowed;
            selectionContainer.ButtonDeselectAll.Enabled = bDeselectEnabled && bIsActionAllowed;
            selectionContainer.ButtonSelectDependencies.Enabled = bHaveSelection && bIsActionAllowed;
            selectionContainer.ButtonInvertSelection.Enabled = bHaveSelection && bIsActionAllowed;
            selectionContainer.ButtonHideSelection.Enabled = bHaveSelection && bIsActionAllowed;
            selectionContainer.ButtonDeleteSelection.Enabled = bHaveSelection && bIsActionAllowed;
            selectionContainer.ButtonShowHidden.Enabled = bShowAllEnabled && bIsActionAllowed;

            // When enabled, Show Hidden is drawn in the bold dialog font; turning UseFont off
            // reverts it to the default appearance font.
            if (selectionContainer.ButtonShowHidden.Enabled)
            {
                selectionContainer.ButtonShowHidden.Appearance.Options.UseFont = true;
                selectionContainer.ButtonShowHidden.Appearance.Font = AppHost.Fonts.DialogBold;
            }
            else
            {
                selectionContainer.ButtonShowHidden.Appearance.Options.UseFont = false;
            }
        }

        /// <summary>
        /// Show the Graph panel and hide the alternative panel with
        /// progress indicator (and maybe cancel button), or with a
        /// place holder message
        /// </summary>
        public void ShowGraphPanel()
        {
            // Both panels occupy the same rectangle, so BringToFront, together with the Visible
            // flags, decides which one is seen. Every call reports a DiagramUpdated usage event.
            graphPanel.BringToFront();
            graphPanel.Visible = true;
            nonGraphPanel.Visible = false;
            AppHost.ApplicationUsageHelper.ReportProductUsage(ProductUsageEventType.DiagramUpdated);
        }

        /// <summary>
        /// Show the placeholder with a progress message and an optional cancel button.
        /// </summary>
        public void ShowProgress(string message, string cancelButtonLabel)
        {
            // ShowNonGraphPanel hides the cancel button, so it only reappears when a non-empty
            // label is passed here.
            ShowNonGraphPanel();

            progressLabel.Text = message;
            progressLabel.Show();

            spinnyThing.Show();

            graphStatusLabel.Hide();

            // A null or empty label leaves the cancel button hidden.
            if (cancelButtonLabel != null && cancelButtonLabel.Length > 0)
            {
                btnCancel.Text = cancelButtonLabel;

                btnCancel.Visible = true;
            }
        }

        /// <summary>
        /// Uses the same panel as ShowProgress but hides the spinner and progress label and shows
        /// only the large status text.
        /// </summary>
        public void ShowStatus(string message)
        {
            ShowNonGraphPanel();

            progressLabel.Hide();

            spinnyThing.Hide();

            graphStatusLabel.Show();
            graphStatusLabel.Text = message;
        }

        /// <summary>
        /// Apply the current Layout algorithm, or the default one if there is none
        /// </summary>
        public void ReapplyCurrentLayout()
        {
            // Falls back to the default when no algorithm has been applied yet.
            IAlgorithmInfo layout = graphPanel.LayoutManager.CurrentAlgorithm;
            if (layout == null)
                layout = graphPanel.LayoutManager.DefaultAlgorithm;

            // Silently ignored if a layout sequence is already running.
            StartLayoutSequence(layout);
        }

        /// <summary>
        /// Wiring is done here rather than in the constructor and is skipped in design mode. The
        /// combo handler is attached only after the first RebuildLayoutCombo.
        /// </summary>
        protected override void InitLayout()
        {
            base.InitLayout();

            if (DesignMode)
                return;

            RefreshVisiblePanels();

            RebuildLayoutCombo();

            headerToolbarControl.ToolbarContainer.LayoutComboSelectionChanged += new EventHandler(HandleLayoutComboSelectionChanged);

            graphPanel.EnableFocusStealing = false;

            // LayoutComplete and LayoutFailed are marshalled with BeginInvoke; the other handlers
            // run on whichever thread raises the event.
            graphPanel.LayoutManager.LayoutStarted += new EventHandler(OnLayoutStarted);
            graphPanel.LayoutManager.LayoutComplete += new EventHandler(OnLayoutComplete);
            graphPanel.LayoutManager.AnimationStarted += new EventHandler(GraphWorkArea_AnimationStarted);
            graphPanel.LayoutManager.AnimationFinished += new EventHandler(GraphWorkArea_AnimationFinished);
            graphPanel.LayoutManager.LayoutFailed += new ErrorEventHandler(OnLayoutFailed);
            graphPanel.LayoutManager.LayoutSequenceFinished += new EventHandler(OnLayoutSequenceFinished);

            graphPanel.TooltipProvider = new GraphTooltipProvider();
            // Kept in a field so project_ready can remove and re-add the same delegate instance.
            nodesChangedHandler = new CollectionChangeEventHandler(OnNodesCollectionChanged);

            AppHost.ProjectReady += new EventHandler(project_ready);

            SetupEventHandlers();
        }


        private void GraphWorkArea_AnimationFinished(object sender, EventArgs ea)
        {
            // Static flag on ObjectNode, true from AnimationStarted until AnimationFinished.
            ObjectNode.IsGraphAnimating = false;
        }

        private void GraphWorkArea_AnimationStarted(object sender, EventArgs ea)
        {
            ObjectNode.IsGraphAnimating = true;
        }

        /// <summary>
        /// Call when a layout has started
        /// </summary>
        private void OnLayoutStarted(object sender, EventArgs e)
        {
            // Also sets the flag for layouts not begun through StartLayoutSequence, and shows the
            // spinner with a cancel button.
            IsApplyingLayout = true;
            ShowProgress(resources["LayingOut"], resources["Cancel"]);
        }


        /// <summary>
        /// Call when a layout sequence (of 1 or more layouts) has been completed
        /// or aborted.
        /// </summary>
        private void OnLayoutSequenceFinished(object sender, EventArgs e)
        {
            // Cleared only at the end of the whole sequence, so the flag stays true between
            // individual layouts.
            IsApplyingLayout = false;
        }


        /// <summary>
        /// Call when a layout has failed.
        /// </summary>
        private void OnLayoutFailed(object sender, ErrorEventArgs e)
        {
            // BeginInvoke queues _OnLayoutFailed on the control's UI thread and returns at once.
            BeginInvoke(new MethodInvoker(_OnLayoutFailed));
        }

        /// <summary>
        /// Call when an individual layout is complete.
        /// </summary>
        private void OnLayoutComplete(object sender, EventArgs e)
        {
            BeginInvoke(new MethodInvoker(_OnLayoutFinished));
        }

        /// <summary>
        /// Runs on the UI thread when an individual layout is complete.
        /// </summary>
        private void _OnLayoutFinished()
        {
            // Switches back to the graph if it has nodes and syncs the combo to the algorithm the
            // manager actually applied.
            RefreshVisiblePanels();
            headerToolbarControl.ToolbarContainer.SetLayoutValue(graphPanel.LayoutManager.CurrentAlgorithm);
        }

        /// <summary>
        /// Call when a layout is complete but with an error, and so no more
        /// layouts will be applied in the sequence.
        /// </summary>
        private void _OnLayoutFailed()
        {
            // Clears the flag so that the next UpdateToolbarState re-enables reapply and the combo
            // and StartLayoutSequence accepts requests again.
            IsApplyingLayout = false;
            RefreshVisiblePanels();
        }

        /// <summary>
        /// Starts a Layout Sequence with the given algorithm, unless
        /// one is already running.
        /// </summary>
        private void StartLayoutSequence(IAlgorithmInfo layout)
        {
            // The flag is set before ApplyLayout, so a request made while this one is starting is
            // dropped.
            if (IsApplyingLayout)
                return;

            IsApplyingLayout = true;

            if (AppHost.Project != null)
                AppHost.Project.Diagram.Controller.ApplyLayout(layout);
        }

        /// <summary>
        /// Call when the dropdown combo is changed
        /// </summary>
        private void HandleLayoutComboSelectionChanged(object sender, EventArgs e)
        {
            // The toolbar container raises this event with the chosen algorithm as sender; any
            // other sender type makes the cast throw InvalidCastException.
            StartLayoutSequence((IAlgorithmInfo) sender);
        }
        
        /// <summary>
        /// Call when a project is ready to be used
        /// </summary>
        private void project_ready(object sender, EventArgs e)
        {
            RefreshVisiblePanels();
			// Removing first keeps a repeated ProjectReady from subscribing twice; removing a
			// handler that is not attached has no effect.
			AppHost.Project.Diagram.Controller.NodesCollectionChangedBatch -= nodesChangedHandler;
            AppHost.Project.Diagram.Controller.NodesCollectionChangedBatch += nodesChangedHandler;
        }

        /// <summary>
        /// Call when the nodes of a project have changed
        /// </summary>
        private void OnNodesCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            RefreshVisiblePanels();
        }

        /// <summary>
        /// Figures out what to show in the graph pane
        /// </summary>
        private void RefreshVisiblePanels()
        {
            // The graph is shown once the project has at least one node; no project or zero nodes
            // shows the "no objects" status instead.
            if (AppHost.Project != null && AppHost.Project.Diagram.Controller.AllNodes.Count > 0)
            {
                if (!IsGraphPanelShown)
                    ShowGraphPanel();
            }
            else
            {
                ShowStatus(resources["NoObjectsInProject"]);
            }
        }

        /// <summary>
        /// Never assigned here, so Dispose only acts on it if it is set elsewhere.
        /// </summary>
        private readonly Container components;
        private Button btnCancel;
        private GraphPanel graphPanel;
        private Label graphStatusLabel;
        private HeaderControl headerToolbarControl;
        private Panel headerToolbarPanel;
        private Panel nonGraphPanel;
        private Label progressLabel;
        private SelectionToolbarControl selectionToolbarControl;
        private Panel selectionToolbarControlPanel;
        private PictureBox spinnyThing;

        /// <summary>
        /// Backing field for IsApplyingLayout.
        /// </summary>
        private bool isApplyingLayout = false;
        private CollectionChangeEventHandler nodesChangedHandler;
        /// <summary>
        /// Localized strings read with the keys LayingOut, Cancel, NoObjectsInProject and
        /// LayoutChangedFromUnpermittedLayoutX.
        /// </summary>
        private readonly ResourceStrings resources = AppHost.CreateResourceStrings("Controls.GraphWorkArea");

        /// <summary>
        /// Only builds the child controls; events are wired later in InitLayout.
        /// </summary>
        public GraphWorkArea()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Layout: the selection toolbar sits at y 0 and the header toolbar at y 35, each 35 pixels
        /// high; graphPanel and nonGraphPanel both fill the remaining 410 of the 480 pixels from y
        /// 70.
        /// </summary>
        private void InitializeComponent()
        {
            ResourceManager resourceManager = new ResourceManager(typeof(GraphWorkArea));
            this.headerToolbarControl = new HeaderControl();
            this.graphPanel = new GraphPanel();
            this.headerToolbarPanel = new Panel();
            this.nonGraphPanel = new Panel();
            this.progressLabel = new Label();
            this.spinnyThing = new PictureBox();
            this.graphStatusLabel = new Label();
            this.btnCancel = new Button();
            this.selectionToolbarControlPanel = new Panel();
            this.selectionToolbarControl = new SelectionToolbarControl();
            this.headerToolbarPanel.SuspendLayout();
            this.nonGraphPanel.SuspendLayout();
            this.selectionToolbarControlPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // headerToolbarControl
            // 
            this.headerToolbarControl.Dock = DockStyle.Fill;
            this.headerToolbarControl.Location = new Point(0, 0);
            this.headerToolbarControl.Name = "headerToolbarControl";
            this.headerToolbarControl.Size = new Size(504, 35);
            this.headerToolbarControl.TabIndex = 0;
            // 
            // graphPanel
            // 
            this.graphPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.graphPanel.AutoScroll = true;
            this.graphPanel.BackColor = SystemColors.Window;
            this.graphPanel.DefaultDragBehaviour = DragBehaviour.Scroll;
            this.graphPanel.DocumentBackColor = SystemColors.Window;
            this.graphPanel.GridColor = SystemColors.Control;
            this.graphPanel.IsEdgeSelectionEnabled = false;
            this.graphPanel.IsGridVisible = true;
            this.graphPanel.IsNodeSelectionEnabled = true;
            this.graphPanel.Location = new Point(0, 70);
            this.graphPanel.MarqueeOutlineColor = SystemColors.ActiveCaption;
            this.graphPanel.Name = "graphPanel";
            this.graphPanel.SelectionMarqueeBaseColor = Color.Aquamarine;
            this.graphPanel.ShadowBaseColor = Color.FromArgb(128, 118, 116, 108);
            this.graphPanel.ShadowsEnabled = true;
            this.graphPanel.Size = new Size(504, 410);
            this.graphPanel.TabIndex = 0;
            this.graphPanel.VisibleCenterLocationGraphCoords = new Point(243, 191);
            this.graphPanel.VisibleCentreLocationControlCoords = new Point(243, 191);
            this.graphPanel.ZoomMarqueeBaseColor = Color.Bisque;
            this.graphPanel.ZoomPercent = 100F;
            // 
            // headerToolbarPanel
            // 
            this.headerToolbarPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.headerToolbarPanel.Controls.Add(this.headerToolbarControl);
            this.headerToolbarPanel.Location = new Point(0, 35);
            this.headerToolbarPanel.Name = "headerToolbarPanel";
            this.headerToolbarPanel.Size = new Size(504, 35);
            this.headerToolbarPanel.TabIndex = 0;
            // 
            // nonGraphPanel
            // 
            this.nonGraphPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.nonGraphPanel.BackColor = SystemColors.Window;
            this.nonGraphPanel.Controls.Add(this.progressLabel);
            this.nonGraphPanel.Controls.Add(this.spinnyThing);
            this.nonGraphPanel.Controls.Add(this.graphStatusLabel);
            this.nonGraphPanel.Controls.Add(this.btnCancel);
            this.nonGraphPanel.Location = new Point(0, 70);
            this.nonGraphPanel.Name = "nonGraphPanel";
            this.nonGraphPanel.Size = new Size(504, 410);
            this.nonGraphPanel.TabIndex = 1;
            // 
            // progressLabel
            // 
            this.progressLabel.Anchor = AnchorStyles.None;
            this.progressLabel.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.progressLabel.Location = new Point(8, 208);
            this.progressLabel.Name = "progressLabel";
            this.progressLabel.Size = new Size(488, 24);
            this.progressLabel.TabIndex = 2;
            this.progressLabel.Text = "progressLabel...";
            this.progressLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // spinnyThing
            // 
            this.spinnyThing.Anchor = AnchorStyles.None;
            this.spinnyThing.Image = (Image)resourceManager.GetObject("spinnyThing.Image");
            this.spinnyThing.Location = new Point(8, 176);
            this.spinnyThing.Name = "spinnyThing";
            this.spinnyThing.Size = new Size(488, 32);
            this.spinnyThing.SizeMode = PictureBoxSizeMode.CenterImage;
            this.spinnyThing.TabIndex = 1;
            this.spinnyThing.TabStop = false;
            // 
            // graphStatusLabel
            // 
            this.graphStatusLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.graphStatusLabel.Font = new Font("Arial", 15.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.graphStatusLabel.ForeColor = SystemColors.GrayText;
            this.graphStatusLabel.Location = new Point(40, 56);
            this.graphStatusLabel.Name = "graphStatusLabel";
            this.graphStatusLabel.Size = new Size(456, 48);
            this.graphStatusLabel.TabIndex = 0;
            this.graphStatusLabel.Text = "graphStatusLabel.";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.None;
            this.btnCancel.BackColor = SystemColors.Control;
            this.btnCancel.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.btnCancel.Location = new Point(200, 269);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(104, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "btnCancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // selectionToolbarControlPanel
            // 
            this.selectionToolbarControlPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.selectionToolbarControlPanel.Controls.Add(this.selectionToolbarControl);
            this.selectionToolbarControlPanel.Location = new Point(0, 0);
            this.selectionToolbarControlPanel.Name = "selectionToolbarControlPanel";
            this.selectionToolbarControlPanel.Size = new Size(504, 35);
            this.selectionToolbarControlPanel.TabIndex = 3;
            // 
            // selectionToolbarControl
            // 
            this.selectionToolbarControl.Dock = DockStyle.Fill;
            this.selectionToolbarControl.Location = new Point(0, 0);
            this.selectionToolbarControl.Name = "selectionToolbarControl";
            this.selectionToolbarControl.Size = new Size(504, 35);
            this.selectionToolbarControl.TabIndex = 0;
            // 
            // GraphWorkArea
            // 
            this.Controls.Add(this.nonGraphPanel);
            this.Controls.Add(this.graphPanel);
            this.Controls.Add(this.headerToolbarPanel);
            this.Controls.Add(this.selectionToolbarControlPanel);
            this.Name = "GraphWorkArea";
            this.Size = new Size(504, 480);
            this.headerToolbarPanel.ResumeLayout(false);
            this.nonGraphPanel.ResumeLayout(false);
            this.selectionToolbarControlPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Show the progress pane and hide the Graph pane
        /// </summary>
        private void ShowNonGraphPanel()
        {
            // The cancel button is hidden on every switch; ShowProgress shows it again when given
            // a label.
            nonGraphPanel.BringToFront();
            nonGraphPanel.Visible = true;
            graphPanel.Visible = false;
            btnCancel.Visible = false;
        }

        /// <summary>
        /// With no project every algorithm counts as selectable; otherwise the diagram controller
        /// decides.
        /// </summary>
        private bool IsAlgorithmSelectable(IAlgorithmInfo algo)
        {
            if (AppHost.Project != null)
                return AppHost.Project.Diagram.Controller.IsLayoutAllowed(algo);
            else
                return true;
        }

        /// <summary>
        /// Hooks up the click event of each of the buttons on the toolbar
        /// </summary>
        private void SetupEventHandlers()
        {
            // Called once from InitLayout; calling it again would attach every handler a second
            // time.
            SelectionToolbarContainer selectionContainer = selectionToolbarControl.ToolbarContainer;
            HeaderToolbarContainer headerContainer = headerToolbarControl.ToolbarContainer;

            headerContainer.ButtonZoomIn.ItemClick += new ItemClickEventHandler(OnButtonZoomIn);
            headerContainer.ButtonZoomOut.ItemClick += new ItemClickEventHandler(OnButtonZoomOut);
            headerContainer.ButtonZoomToFit.ItemClick += new ItemClickEventHandler(OnButtonZoomToFit);
            headerContainer.ButtonZoomToFitMarquee.ItemClick += new ItemClickEventHandler(OnButtonZoomToFitMarquee);
            headerContainer.ButtonPan.ItemClick += new ItemClickEventHandler(OnButtonPan);

            headerContainer.ButtonReapplyLayout.ItemClick += new ItemClickEventHandler(OnButtonReapplyLayout);

            headerContainer.ButtonShowConstraintsAsObjects.ItemClick += new ItemClickEventHandler(ButtonShowConstraintsAsObjects_Click);
            headerContainer.ButtonFileGroupDependencies.ItemClick += new ItemClickEventHandler(ButtonFileGroupDependencies_Click);
            headerContainer.ButtonTableColumnNames.ItemClick += new ItemClickEventHandler(ButtonTableColumnNames_Click);


            selectionContainer.ButtonSelectAll.ItemClick += new ItemClickEventHandler(OnButtonSelectAll);
            selectionContainer.ButtonDeselectAll.ItemClick += new ItemClickEventHandler(OnButtonDeselectAll);
            selectionContainer.ButtonSelectDependencies.ItemClick += new ItemClickEventHandler(OnButtonSelectDependencies);
            selectionContainer.ButtonInvertSelection.ItemClick += new ItemClickEventHandler(OnButtonInvertSelection);
            selectionContainer.ButtonHideSelection.ItemClick += new ItemClickEventHandler(OnButtonHideSelection);
            selectionContainer.ButtonDeleteSelection.ItemClick += new ItemClickEventHandler(OnButtonDeleteSelection);
            selectionContainer.ButtonShowHidden.ItemClick += new ItemClickEventHandler(OnButtonShowHidden);
        }

        #region Event handler for Zoom Buttons

        /// <summary>
        /// The zoom buttons act directly on the graph panel.
        /// </summary>
        private void OnButtonZoomIn(object sender, ItemClickEventArgs e)
        {
            GraphPanel.ZoomIn();
        }

        private void OnButtonZoomOut(object sender, ItemClickEventArgs e)
        {
            GraphPanel.ZoomOut();
        }

        private void OnButtonZoomToFit(object sender, ItemClickEventArgs e)
        {
            GraphPanel.FitAll();
        }

        /// <summary>
        /// Marquee zoom and pan only change what a mouse drag does; UpdateToolbarState reflects the
        /// choice in the buttons' checked state.
        /// </summary>
        private void OnButtonZoomToFitMarquee(object sender, ItemClickEventArgs e)
        {
            GraphPanel.DefaultDragBehaviour = DragBehaviour.Zoom;
        }

        private void OnButtonPan(object sender, ItemClickEventArgs e)
        {
            GraphPanel.DefaultDragBehaviour = DragBehaviour.Scroll;
        }

        #endregion

        #region Event handler for the ReapplyLayout Button

        /// <summary>
        /// Uses the same guarded path as the combo, so a click during a running layout is ignored.
        /// </summary>
        private void OnButtonReapplyLayout(object sender, ItemClickEventArgs e)
        {
            ReapplyCurrentLayout();
        }

        #endregion

        #region Event handler for Selection Buttons

        /// <summary>
        /// The selection handlers assume an open project; UpdateToolbarState disables these buttons
        /// when there is none.
        /// </summary>
        private void OnButtonSelectAll(object sender, ItemClickEventArgs e)
        {
            AppHost.Project.Diagram.Controller.SelectAllNodes(SortColumn.Default);
        }

        private void OnButtonDeselectAll(object sender, ItemClickEventArgs e)
        {
            AppHost.Project.Diagram.Controller.ClearSelection();
        }

        private void OnButtonSelectDependencies(object sender, ItemClickEventArgs e)
        {
            // Delegates to the controller's connected-node selection with its flag set to false.
            AppHost.Project.Diagram.Controller.SelectConnectedNodes(false);
        }

        private void OnButtonInvertSelection(object sender, ItemClickEventArgs e)
        {
            AppHost.Project.Diagram.Controller.InvertSelection();
        }

        private void OnButtonHideSelection(object sender, ItemClickEventArgs e)
        {
            AppHost.Project.Diagram.Controller.HideSelectedNodes();
        }

        private void OnButtonDeleteSelection(object sender, ItemClickEventArgs e)
        {
            AppHost.Project.Diagram.Controller.RemoveSelectedNodes();
        }

        private void OnButtonShowHidden(object sender, ItemClickEventArgs e)
        {
            AppHost.Project.Diagram.Controller.ShowAllNodes();
        }

        #endregion

        /// <summary>
        /// The option toggles are null-checked, so a click with no project does nothing.
        /// </summary>
        private void ButtonShowConstraintsAsObjects_Click(object sender, ItemClickEventArgs e)
        {
            if(AppHost.Project != null)
                AppHost.Project.Options.ShowConstraintsAsDependencies = !AppHost.Project.Options.ShowConstraintsAsDependencies;
        }

        private void ButtonFileGroupDependencies_Click(object sender, ItemClickEventArgs e)
        {
            if (AppHost.Project != null)
                AppHost.Project.Options.HideFileGroupDependencies = !AppHost.Project.Options.HideFileGroupDependencies;
        }

        private void ButtonTableColumnNames_Click(object sender, ItemClickEventArgs e)
        {
            if (AppHost.Project != null)
                AppHost.Project.Options.ShowColumnNames = !AppHost.Project.Options.ShowColumnNames;
        }

        /// <summary>
        /// Clicks made when no layout is running are ignored.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (IsApplyingLayout)
                graphPanel.CancelLayout();
        }
    }
}
