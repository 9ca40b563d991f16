/*
 * Lets the user pick databases, load their objects, narrow them by search text and object type,
 * and add the selected ones to the current project's diagram. Changing the database selection and
 * clicking add both go through CommitConfigurationModal, which hands an [action, payload] array to
 * an ActionRunner; RunConnect unpacks that same array and dispatches to LoadObjectsFromDB or
 * AddObjectsToDiagram. The Enabled property is a nesting counter that every busy path raises and
 * lowers, and it drives which controls are usable and whether the form may close. Closing normally
 * only hides the form; ForceClose is the path that really closes it.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using App.Core;
using App.Controls;
using App.Dependencies;
using ZalriLio.DependencyViewer.UI.Projects;

namespace App.ProjectDialogs
{
	/// <summary>
	/// Summary description for AddObjectsToProjectForm.
	/// </summary>
	internal class AddObjectsToProjectForm : Form, IResultHandler, IProgressReporter
	{
		private BevelPanel bevelPanel1;
		private DevExpress.XtraEditors.SimpleButton btnAddSelectedToProject;
		private DevExpress.XtraEditors.SimpleButton btnClose;
		private DevExpress.XtraEditors.SimpleButton btnDeselectAll;
		private DevExpress.XtraEditors.SimpleButton btnOptions;
		private DevExpress.XtraEditors.SimpleButton btnSelectAll;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private readonly System.ComponentModel.IContainer components;
		private DatabaseSelectControl dbSelect;
		private GraphSearchControl graphSearchControl1;
		private System.Windows.Forms.LinkLabel htmlLabel;
		private System.Windows.Forms.Label lblForSelectedDatabase;
		private System.Windows.Forms.Label lblSelectWhatToAdd;
		private System.Windows.Forms.Label lblSpinnyThing;
		/// <summary>
		/// Remembers which control had focus when the form first became busy, so focus can be
		/// restored when the busy count drops back to zero.
		/// </summary>
		private System.Windows.Forms.Control lastActiveControl;
		/// <summary>
		/// Set by UpdateNodeList once objects are listed and cleared when the database selection
		/// changes; the add button reloads first while it is false.
		/// </summary>
		private bool objectsLoaded;
		/// <summary>
		/// Closing only proceeds when this is set, otherwise the form is hidden instead.
		/// </summary>
		private bool forceClose;
		/// <summary>
		/// Designer height of the warning label, captured once; the label is hidden by setting its
		/// height to 0, and the object list grows or shrinks by this height plus 2 pixels.
		/// </summary>
		private readonly int warningLabelHeight;
		/// <summary>
		/// Busy nesting depth; zero means the UI is usable.
		/// </summary>
		private int disableCount;
		/// <summary>
		/// Message of the most recent load failure, or null; written from network events and read
		/// on the UI thread, always under loadingErrorLock.
		/// </summary>
		private string lastLoadingError;
		private ObjectSelectControl objSelect;
		private PictureBox spinnyThing;
		private Panel spinnyThingPanel;
		private DevExpress.XtraEditors.SplitContainerControl splitter;
		private Splitter splitter1;
		/// <summary>
		/// Backing delegate for CannotCloseChanged, updated lock-free by the event accessors.
		/// </summary>
		private EventHandler cannotCloseChanged;
		private readonly object loadingErrorLock = new object();
		private ServerGroup serverGroup = new ServerGroup();
		/// <summary>
		/// Text prefix that ReportPercent combines with the percentage.
		/// </summary>
		private string progressMessage = String.Empty;
		/// <summary>
		/// Consulted for every object offered to the list; its search string is replaced on each
		/// search request.
		/// </summary>
		private readonly WildcardMatcher searchMatcher = new WildcardMatcher(String.Empty);
		private readonly ResourceStrings strings = AppHost.CreateResourceStrings("Projects.AddObjectsToProjectForm");
		/// <summary>
		/// Default constructor.
		/// </summary>
		public AddObjectsToProjectForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Runs after InitializeComponent so the localized strings replace the designer's
			// placeholder texts.
			LocalizeControls();

			if (!this.DesignMode)
			{
				// Starts with the loading panel hidden behind the list.
				HideControl(null);
				dbSelect.SelectionChanged += new EventHandler(DatabaseSelectChanged);
				splitter.SetPanelBorderStyle(DevExpress.XtraEditors.Controls.BorderStyles.Default);
				dbSelect.BeginBusy += new EventHandler(IDatabaseSelectWorkCompleted_BeginBusy);
				dbSelect.EndBusy += new EventHandler(IDatabaseSelectWorkCompleted_EndBusy);
				objSelect.AddingObject += new ChangeEventHandler(objSelect_AddingObject);
				objSelect.SelectionChanged += new EventHandler(objectSelect_SelectionChanged);
				graphSearchControl1.SearchRequested += new SelectionEventHandler(graphSearchControl1_SearchRequested);
				graphSearchControl1.SearchPrompt = strings["SearchForObject"];

				htmlLabel.BackColor = SystemColors.Info;
				htmlLabel.ForeColor = SystemColors.InfoText;

				// Shrinks the list to make room for the label, then NoObjectsMatchLogic collapses
				// the label and returns the space. With a 16-pixel label, the list goes 131 → 113
				// → 131, leaving warningLabelHeight set and the label hidden.
				warningLabelHeight = htmlLabel.Height;
				objSelect.Height -= warningLabelHeight + 2;

				NoObjectsMatchLogic();
				htmlLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(htmlLabel_LinkClicked);

				htmlLabel.BackColor = GraphicsHelper.Mix(SystemColors.Highlight, SystemColors.Window);
				htmlLabel.BackColor = GraphicsHelper.Mix(htmlLabel.BackColor, SystemColors.Window);

				UpdateControlEnabledStates();

				// Load start, failure and finish events together produce the warning or its
				// removal after each load.
				serverGroup.Network.ObjectLoadingStarted += Network_ObjectLoadingStarted;
				serverGroup.Network.ObjectLoadingFailed += Network_ObjectLoadingFailed;
				serverGroup.Network.ObjectLoadingFinished += Network_ObjectLoadingFinished;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the UI is currently in a state in which elements can
		/// be modified.
		/// </summary>
		public bool Enabled
		{
			get
			{
				lock (this)
				{
					return disableCount == 0;
				}
			}
			// Each false adds one level of busyness and each true removes one, never going below
			// zero. Example: false, false gives 2; true gives 1 with no visible change; a second
			// true gives 0, restores focus, raises CannotCloseChanged and re-enables controls.
			set
			{
				lock (this)
				{
					int num = disableCount;
					if (value)
						disableCount = Math.Max(0, disableCount - 1);
					else
						disableCount++;

					// Reacts only when the count crosses between zero and non-zero, so nested
					// disable/enable pairs do not flicker the UI.
					if (num == 0 && disableCount != 0 || num != 0 && disableCount == 0)
					{
						if (disableCount != 0)
							lastActiveControl = this.ActiveControl;
						else if (lastActiveControl != null)
							lastActiveControl.Focus();

						if (cannotCloseChanged != null)
							cannotCloseChanged(this, EventArgs.Empty);

						UpdateControlEnabledStates();
					}
				}
			}
		}

		/// <summary>
		/// Gets if this form should be modal.
		/// </summary>
		/// <value>The inverse value of <see cref="Enabled"/>.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool CannotClose
		{
			get
			{
				return !(Enabled);
			}
		}

        /// <summary>
        /// Occurs when <see cref="CannotClose"/> changes.
        /// </summary>
        public event EventHandler CannotCloseChanged
        {
            // Compare-and-swap loop: if another thread replaced the delegate between the read and
            // the swap, the combine is retried against the new value.
            add
            {
                EventHandler oldValue;
                EventHandler newValue = cannotCloseChanged;
                do
                {
                    oldValue = newValue;
                    EventHandler handler2 = (EventHandler)Delegate.Combine(oldValue, value);
                    newValue = Interlocked.CompareExchange<EventHandler>(ref cannotCloseChanged, handler2, oldValue);
                }
                while (!ReferenceEquals(newValue, oldValue));
            }
            // Same retry loop as add, using Delegate.Remove.
            remove
            {
                EventHandler handler;
                EventHandler handler2 = cannotCloseChanged;
                do
                {
                    handler = handler2;
                    EventHandler handler3 = (EventHandler)Delegate.Remove(handler, value);
                    handler2 = Interlocked.CompareExchange<EventHandler>(ref cannotCloseChanged, handler3, handler);
                }
                while (!ReferenceEquals(handler2, handler));
            }
        }

        /// <summary>
        /// Sets the flag before Close so the Closing handler lets the close through, unless the
        /// form is busy.
        /// </summary>
        public void ForceClose()
        {
            forceClose = true;
            DialogResult = DialogResult.Cancel;
            Close();
        }

		/// <summary>
		/// Safe to call from any thread; off the UI thread it queues itself. BeginInvoke can throw,
		/// for example before the window handle exists, and that case is silently dropped.
		/// </summary>
		public void RefreshWhenReady()
		{
			if (!AppHost.IsUiThread())
			{
				try
				{
					BeginInvoke(new MethodInvoker(RefreshWhenReady));
				}
				catch (Exception)
				{
				}

				return;
			}

			UpdateNodeList();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

				// Nulled after disposal so a repeated Dispose skips it.
				if (serverGroup != null)
				{
					serverGroup.Dispose();
					serverGroup = null;
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Clears the previous error so the finish handler reports only a failure from this load.
		/// </summary>
		private void Network_ObjectLoadingStarted(object sender, EventArgs e)
		{
			lock (loadingErrorLock)
			{
				lastLoadingError = null;
			}
		}

		/// <summary>
		/// May arrive on a worker thread; it re-posts itself to the UI thread before touching
		/// controls.
		/// </summary>
		private void Network_ObjectLoadingFinished(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				BeginInvoke(new Action(() => Network_ObjectLoadingFinished(sender, e)));
				return;
			}

			string lastLoadingObjectError;
			lock (loadingErrorLock)
			{
				lastLoadingObjectError = lastLoadingError;
			}

			// A recorded failure shows the warning label; otherwise any earlier warning is
			// collapsed.
			if (lastLoadingObjectError != null)
			{
				WarnObjectLoadFailed(lastLoadingObjectError);
				return;
			}

			NoObjectsMatchLogic();

		}

		private void Network_ObjectLoadingFailed(object sender, ErrorEventArgs e)
		{
			Exception ex = e.GetException();
			// Prefers the inner exception's message, which is usually more specific than a
			// wrapping exception.
			ex = ex.InnerException ?? ex;
			lock (loadingErrorLock)
			{
				lastLoadingError = ex.Message;
			}
		}

		private void LocalizeControls()
		{
			this.Text = strings["Caption"];
			btnOptions.Text = strings["btnOptions"];
			btnClose.Text = strings["btnClose"];
			btnAddSelectedToProject.Text = strings["btnAddSelectedToProject"];
			lblSelectWhatToAdd.Text = strings["lblSelectWhatToAdd"];
			lblForSelectedDatabase.Text = strings["lblForSelectedDatabase"];
			lblSpinnyThing.Text = strings["lblSpinnyThing"];
			btnSelectAll.Text = strings["btnSelectAll"];
			btnDeselectAll.Text = strings["btnDeselectAll"];
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddObjectsToProjectForm));
			bevelPanel1 = new BevelPanel();
			btnAddSelectedToProject = new DevExpress.XtraEditors.SimpleButton();
			btnClose = new DevExpress.XtraEditors.SimpleButton();
			lblSelectWhatToAdd = new System.Windows.Forms.Label();
			lblForSelectedDatabase = new System.Windows.Forms.Label();
			dbSelect = new DatabaseSelectControl();
			objSelect = new ObjectSelectControl();
			splitter1 = new System.Windows.Forms.Splitter();
			splitter = new DevExpress.XtraEditors.SplitContainerControl();
			graphSearchControl1 = new GraphSearchControl();
			btnDeselectAll = new DevExpress.XtraEditors.SimpleButton();
			btnSelectAll = new DevExpress.XtraEditors.SimpleButton();
			htmlLabel = new System.Windows.Forms.LinkLabel();
			spinnyThingPanel = new System.Windows.Forms.Panel();
			lblSpinnyThing = new System.Windows.Forms.Label();
			spinnyThing = new System.Windows.Forms.PictureBox();
			btnOptions = new DevExpress.XtraEditors.SimpleButton();
			((System.ComponentModel.ISupportInitialize)(splitter)).BeginInit();
			splitter.SuspendLayout();
			spinnyThingPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(spinnyThing)).BeginInit();
			this.SuspendLayout();
			// 
			// bevelPanel1
			// 
			bevelPanel1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			bevelPanel1.BevelShape = BevelPanel.BevelStyle.Rounded;
			bevelPanel1.BorderColor = System.Drawing.SystemColors.ControlDark;
			bevelPanel1.Location = new System.Drawing.Point(8, 8);
			bevelPanel1.Name = "bevelPanel1";
			bevelPanel1.Size = new System.Drawing.Size(448, 496);
			bevelPanel1.TabIndex = 1;
			// 
			// btnAddSelectedToProject
			// 
			btnAddSelectedToProject.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			btnAddSelectedToProject.Image = ((System.Drawing.Image)(resources.GetObject("btnAddSelectedToProject.Image")));
			btnAddSelectedToProject.Location = new System.Drawing.Point(184, 512);
			btnAddSelectedToProject.Name = "btnAddSelectedToProject";
			btnAddSelectedToProject.Size = new System.Drawing.Size(176, 24);
			btnAddSelectedToProject.TabIndex = 4;
			btnAddSelectedToProject.Text = "btnAddSelectedToProject";
			btnAddSelectedToProject.Click += new System.EventHandler(btnAddSelectedToProject_Click);
			// 
			// btnClose
			// 
			btnClose.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			btnClose.Location = new System.Drawing.Point(368, 512);
			btnClose.Name = "btnClose";
			btnClose.Size = new System.Drawing.Size(88, 24);
			btnClose.TabIndex = 5;
			btnClose.Text = "btnClose";
			btnClose.Click += new System.EventHandler(btnClose_Click);
			// 
			// lblSelectWhatToAdd
			// 
			lblSelectWhatToAdd.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			lblSelectWhatToAdd.BackColor = System.Drawing.SystemColors.Window;
			lblSelectWhatToAdd.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			lblSelectWhatToAdd.Location = new System.Drawing.Point(0, 4);
			lblSelectWhatToAdd.Name = "lblSelectWhatToAdd";
			lblSelectWhatToAdd.Size = new System.Drawing.Size(420, 16);
			lblSelectWhatToAdd.TabIndex = 0;
			lblSelectWhatToAdd.Text = "lblSelectWhatToAdd";
			// 
			// lblForSelectedDatabase
			// 
			lblForSelectedDatabase.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			lblForSelectedDatabase.BackColor = System.Drawing.SystemColors.Window;
			lblForSelectedDatabase.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			lblForSelectedDatabase.Location = new System.Drawing.Point(8, 13);
			lblForSelectedDatabase.Name = "lblForSelectedDatabase";
			lblForSelectedDatabase.Size = new System.Drawing.Size(228, 16);
			lblForSelectedDatabase.TabIndex = 0;
			lblForSelectedDatabase.Text = "lblForSelectedDatabase";
			// 
			// dbSelect
			// 
			dbSelect.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			dbSelect.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			dbSelect.Location = new System.Drawing.Point(0, 24);
			dbSelect.Name = "dbSelect";
			dbSelect.Size = new System.Drawing.Size(428, 227);
			dbSelect.TabIndex = 1;
			// 
			// objSelect
			// 
			objSelect.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			objSelect.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			objSelect.Location = new System.Drawing.Point(8, 39);
			objSelect.Name = "objSelect";
			objSelect.Size = new System.Drawing.Size(412, 131);
			objSelect.TabIndex = 3;
			// 
			// splitter1
			// 
			splitter1.Location = new System.Drawing.Point(0, 0);
			splitter1.Name = "splitter1";
			splitter1.Size = new System.Drawing.Size(3, 550);
			splitter1.TabIndex = 0;
			splitter1.TabStop = false;
			// 
			// splitter
			// 
			splitter.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			splitter.Appearance.BackColor = System.Drawing.SystemColors.Window;
			splitter.Appearance.BackColor2 = System.Drawing.SystemColors.Window;
			splitter.Appearance.BorderColor = System.Drawing.SystemColors.Window;
			splitter.Appearance.Options.UseBackColor = true;
			splitter.Appearance.Options.UseBorderColor = true;
			splitter.CaptionLocation = DevExpress.Utils.Locations.Right;
			splitter.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.None;
			splitter.Horizontal = false;
			splitter.Location = new System.Drawing.Point(16, 16);
			splitter.Name = "splitter";
			// 
			// splitter.Panel1
			// 
			splitter.Panel1.Appearance.BorderColor = System.Drawing.SystemColors.Window;
			splitter.Panel1.Appearance.Options.UseBorderColor = true;
			splitter.Panel1.Controls.Add(lblSelectWhatToAdd);
			splitter.Panel1.Controls.Add(dbSelect);
			splitter.Panel1.MinSize = 175;
			splitter.Panel1.Text = "splitContainerControl1_Panel1";
			// 
			// splitter.Panel2
			// 
			splitter.Panel2.Appearance.BorderColor = System.Drawing.SystemColors.Window;
			splitter.Panel2.Appearance.Options.UseBorderColor = true;
			splitter.Panel2.Controls.Add(graphSearchControl1);
			splitter.Panel2.Controls.Add(btnDeselectAll);
			splitter.Panel2.Controls.Add(btnSelectAll);
			splitter.Panel2.Controls.Add(lblForSelectedDatabase);
			splitter.Panel2.Controls.Add(htmlLabel);
			splitter.Panel2.Controls.Add(spinnyThingPanel);
			splitter.Panel2.Controls.Add(objSelect);
			splitter.Panel2.Text = "splitContainerControl1_Panel2";
			splitter.Size = new System.Drawing.Size(432, 472);
			splitter.SplitterPosition = 259;
			splitter.TabIndex = 2;
			splitter.Text = "splitter";
			splitter.Paint += new System.Windows.Forms.PaintEventHandler(splitter_Paint);
			// 
			// graphSearchControl1
			// 
			graphSearchControl1.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			graphSearchControl1.Filtering = false;
			graphSearchControl1.Location = new System.Drawing.Point(8, 170);
			graphSearchControl1.Name = "graphSearchControl1";
			graphSearchControl1.SearchPrompt = "Begin Search";
			graphSearchControl1.Size = new System.Drawing.Size(412, 34);
			graphSearchControl1.TabIndex = 6;
			// 
			// btnDeselectAll
			// 
			btnDeselectAll.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			btnDeselectAll.Location = new System.Drawing.Point(334, 8);
			btnDeselectAll.Name = "btnDeselectAll";
			btnDeselectAll.Size = new System.Drawing.Size(88, 24);
			btnDeselectAll.TabIndex = 2;
			btnDeselectAll.Text = "btnDeselectAll";
			btnDeselectAll.Click += new System.EventHandler(btnDeselectAll_Click);
			// 
			// btnSelectAll
			// 
			btnSelectAll.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			btnSelectAll.Location = new System.Drawing.Point(238, 8);
			btnSelectAll.Name = "btnSelectAll";
			btnSelectAll.Size = new System.Drawing.Size(88, 24);
			btnSelectAll.TabIndex = 1;
			btnSelectAll.Text = "btnSelectAll";
			btnSelectAll.Click += new System.EventHandler(btnSelectAll_Click);
			// 
			// htmlLabel
			// 
			htmlLabel.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			htmlLabel.BackColor = System.Drawing.Color.Red;
			htmlLabel.Location = new System.Drawing.Point(8, 153);
			htmlLabel.Name = "htmlLabel";
			htmlLabel.Size = new System.Drawing.Size(412, 16);
			htmlLabel.TabIndex = 5;
			htmlLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// spinnyThingPanel
			// 
			spinnyThingPanel.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			spinnyThingPanel.Controls.Add(lblSpinnyThing);
			spinnyThingPanel.Controls.Add(spinnyThing);
			spinnyThingPanel.Location = new System.Drawing.Point(9, 58);
			spinnyThingPanel.Name = "spinnyThingPanel";
			spinnyThingPanel.Size = new System.Drawing.Size(410, 111);
			spinnyThingPanel.TabIndex = 4;
			// 
			// lblSpinnyThing
			// 
			lblSpinnyThing.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			lblSpinnyThing.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			lblSpinnyThing.Location = new System.Drawing.Point(8, 87);
			lblSpinnyThing.Name = "lblSpinnyThing";
			lblSpinnyThing.Size = new System.Drawing.Size(386, 16);
			lblSpinnyThing.TabIndex = 0;
			lblSpinnyThing.Text = "lblSpinnyThing";
			lblSpinnyThing.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// spinnyThing
			// 
			spinnyThing.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			spinnyThing.Image = ((System.Drawing.Image)(resources.GetObject("spinnyThing.Image")));
			spinnyThing.Location = new System.Drawing.Point(16, 16);
			spinnyThing.Name = "spinnyThing";
			spinnyThing.Size = new System.Drawing.Size(384, 65);
			spinnyThing.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			spinnyThing.TabIndex = 0;
			spinnyThing.TabStop = false;
			// 
			// btnOptions
			// 
			btnOptions.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			btnOptions.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			btnOptions.Location = new System.Drawing.Point(12, 514);
			btnOptions.Name = "btnOptions";
			btnOptions.Size = new System.Drawing.Size(88, 24);
			btnOptions.TabIndex = 3;
			btnOptions.Text = "btnOptions";
			btnOptions.Click += new System.EventHandler(btnOptions_Click);
			// 
			// AddObjectsToProjectForm
			// 
			AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			CancelButton = btnClose;
			ClientSize = new System.Drawing.Size(464, 550);
			Controls.Add(btnOptions);
			Controls.Add(splitter1);
			Controls.Add(btnClose);
			Controls.Add(btnAddSelectedToProject);
			Controls.Add(splitter);
			Controls.Add(bevelPanel1);
			Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			MaximizeBox = false;
			MinimizeBox = false;
			MinimumSize = new System.Drawing.Size(416, 472);
			Name = "AddObjectsToProjectForm";
			ShowInTaskbar = false;
			SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			Text = "AddObjectsToProjectForm";
			Closing += new System.ComponentModel.CancelEventHandler(AddObjectsToProjectForm_Closing);
			Load += new System.EventHandler(AddObjectsToProjectForm_Load);
			((System.ComponentModel.ISupportInitialize)(splitter)).EndInit();
			splitter.ResumeLayout(false);
			spinnyThingPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(spinnyThing)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Button Click Methods

		/// <summary>
		/// Holds the form busy for the whole add, with finally making sure the busy level is
		/// released even if a step throws.
		/// </summary>
		private void btnAddSelectedToProject_Click(object sender, System.EventArgs e)
		{
			Enabled = false;

			try
			{
				ILoginCollection filteredDatabases = dbSelect.BuildDatabaseSelection();

				// Loads objects first if the selection changed since the last load, so the chosen
				// objects come from the current databases.
				if (!objectsLoaded)
				{
					CommitConfiguration();
				}

				if (objSelect.Servers != null && objSelect.Servers.Count > 0)
				{
					DatabaseObjectIdList objectsToAdd = new DatabaseObjectIdList();
					objSelect.GetSelectedObjects(objectsToAdd);

					SyncToDiagram(filteredDatabases, objectsToAdd);
				}

				// Reloads after the sync so the list is rebuilt against the updated diagram, which
				// objSelect_AddingObject checks to leave out entities already added.
				CommitConfiguration();
			}
			finally
			{
				Enabled = true;
			}

			// Reported after the busy state is released, with the number of servers in the loaded
			// network.
			AppHost.ApplicationUsageHelper.ReportFeatureUsage(ZalriLio.DependencyViewer.UsageReporting.FeatureUsageEvent.AddObjectsEvent(serverGroup.Network.Servers.Count));
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			ForceClose();
		}

		private void btnOptions_Click(object sender, System.EventArgs e)
		{
			if (AppHost.Project != null)
				SsmsIntegration.OpenOptions(AppHost.Project, this);
		}
		#endregion

		#region Form event methods

		/// <summary>
		/// Filtering by type is turned off and database instances are loaded when the form is
		/// shown.
		/// </summary>
		private void AddObjectsToProjectForm_Load(object sender, System.EventArgs e)
		{
			graphSearchControl1.AllowFiltering = false;
			dbSelect.Project = AppHost.Project;
			dbSelect.LoadInstances(false);
		}
		#endregion

		#region Splitter Painting
		private void splitter_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Paints the background in the window color and the splitter bar in the highlight
			// color.
			e.Graphics.FillRectangle(SystemBrushes.Window, e.ClipRectangle);
			e.Graphics.FillRectangle(SystemBrushes.Highlight, splitter.SplitterBounds);
		}
		#endregion

		/// <summary>
		/// Handles catching change updates for the selected DB.
		/// </summary>
		private void DatabaseSelectChanged(object sender, System.EventArgs e)
		{
			// The loaded objects now describe the old selection, so they are marked stale and
			// reloaded.
			objectsLoaded = false;

			CommitConfiguration();
		}

		private void CommitConfiguration()
		{
			CommitConfigurationModal(WorkerAction.LoadObjects, null);
		}

		private void SyncToDiagram(ILoginCollection databases, DatabaseObjectIdList objectIds)
		{
			CommitConfigurationModal(WorkerAction.AddObjects, new object[]{databases , objectIds});
		}

		/// <summary>
		/// Commits the currently selected configuration of everything in this window.
		/// </summary>
		/// <param name="modalOption">Modal option.</param>
		private void CommitConfigurationModal(WorkerAction modalOption, object objectToPassToModalMethod)
		{
			// Busy for the duration of the runner. The array is [action, payload], which
			// RunConnect unpacks in that order.
			Enabled = false;
			using (ActionRunner modal = new ActionRunner())
			{
				modal.RunWithArgument(this, new object[] { modalOption, objectToPassToModalMethod });
			}
			Enabled = true;
		}

		private void LoadObjectsFromDB()
		{
			// Rebuilds the server group from scratch for the selected databases before handing it
			// to the object list.
			serverGroup.Clear();
			serverGroup.Populate(dbSelect.Databases, null, this);
			serverGroup.Load(AppHost.Project.Options.ShowConstraintsAsDependencies, this);
			objSelect.Servers = serverGroup;

			// This may run away from the UI thread, so the search reset and the list rebuild are
			// marshalled synchronously.
			this.Invoke(new MethodInvoker(() =>
			{
				ResetGraphSearch();
				UpdateNodeList();
			}));
		}

		private ObjectSelectControl.ObjectSelectionResult UpdateNodeList()
		{
			// Returns null when no servers are loaded; in that case only the control states are
			// refreshed.
			ObjectSelectControl.ObjectSelectionResult result = null;
			if (objSelect.Servers != null)
			{
				result = objSelect.PopulateFromDatabases();
				graphSearchControl1.SetObjectTypeFilter(objSelect.TypeExistenceMap);

				objectsLoaded = true;
			}

			UpdateControlEnabledStates();

			return result;
		}

		private void AddObjectsToDiagram(DatabaseObjectIdList objectCollection, ILoginCollection databases)
		{
			// Work from the runner can arrive off the UI thread.
			if (this.InvokeRequired)
			{
				EnumerateObjectsHandler d = new EnumerateObjectsHandler(AddObjectsToDiagram);
				// Diagram sync must run on the UI thread. Calls from elsewhere are marshalled and
				// wait for the sync to finish.
				Invoke(d, new object[] { objectCollection, databases });
				return;
			}

			// Logins of the chosen databases are merged into the project before the diagram takes
			// over the engine, so the diagram has the credentials it needs.
			if (databases != null)
				AppHost.Project.LoginCredentials.MergeLogins(databases);

			Control_statustext(strings["EnumeratingDatabaseObjects"]);
			// Passes this form as the progress reporter, so diagram progress appears in the
			// loading panel label.
			AppHost.Project.Diagram.TakeOverEngine(serverGroup.Engine.Network, databases, objectCollection, ProjectDiagram.MapMode.MappedNodes, this);
			AppHost.Project.IsDirty = true;
		}

		private void IDatabaseSelectWorkCompleted_BeginBusy(object sender, EventArgs e)
		{
			Enabled = false;
		}

		private void IDatabaseSelectWorkCompleted_EndBusy(object sender, EventArgs e)
		{
			Enabled = true;
		}

		/// <summary>
		/// A busy form never closes. An unforced close hides the form and keeps the instance, its
		/// loaded server group and its search state.
		/// </summary>
		private void AddObjectsToProjectForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if ((CannotClose))
				e.Cancel = true;

			if (!forceClose)
			{
				e.Cancel = true;
				this.Visible = false;
			}
		}

		/// <summary>
		/// Decides whether an object is listed. Already in the diagram: cancelled without setting
		/// the flag. Wrong type while type filtering is on, or a name not matching the search:
		/// cancelled and flagged. The search check only runs if nothing has cancelled the object
		/// yet.
		/// </summary>
		private void objSelect_AddingObject(object sender, ItemEventArgs e)
		{
			e.Cancel = AppHost.Project.Diagram.Controller.ContainsEntity(e.Object);

			if (graphSearchControl1.Filtering && e.Object.ObjectType != graphSearchControl1.Filter)
			{
				e.Flag = true;
				e.Cancel = true;
			}

			if (!e.Cancel && (!searchMatcher.MatchAll && !searchMatcher.IsMatch(e.Object.ShortName)))
			{
				e.Flag = true;
				e.Cancel = true;
			}
		}
		#region Select/Deselect Button Click Methods

		private void btnSelectAll_Click(object sender, System.EventArgs e)
		{
			objSelect.SelectAllNodes();
		}

		private void btnDeselectAll_Click(object sender, System.EventArgs e)
		{
			objSelect.ClearAllSelections();
		}
		#endregion

		/// <summary>
		/// Used both for load errors and for the count of hidden objects; the link spans the whole
		/// text, so clicking anywhere on it resets the search.
		/// </summary>
		private void WarnObjectLoadFailed(string message)
		{
			htmlLabel.Text = message;

			#region Ensure that the link area covers the entire message
			htmlLabel.LinkArea = new LinkArea(0, htmlLabel.Text.Length);
			#endregion

			ShowWarningLabel();
		}

		/// <summary>
		/// A height of 0 means hidden; showing it again takes the space back from the list, and
		/// calling it while already shown changes nothing.
		/// </summary>
		private void ShowWarningLabel()
		{
			if (htmlLabel.Height == 0)
			{
				objSelect.Height -= warningLabelHeight + 2;

				htmlLabel.Height = warningLabelHeight;
				htmlLabel.BringToFront();
			}
		}

		/// <summary>
		/// Counterpart of ShowWarningLabel; it does nothing if the label is already collapsed.
		/// </summary>
		private void NoObjectsMatchLogic()
		{
			if (htmlLabel.Height != 0)
			{
				htmlLabel.Height = 0;
				objSelect.Height += warningLabelHeight + 2;
			}
		}

		/// <summary>
		/// Updates the matcher before rebuilding, so objSelect_AddingObject filters with the new
		/// text. With no filtering in effect the label is hidden; otherwise it shows how many
		/// objects were flagged.
		/// </summary>
		private void graphSearchControl1_SearchRequested(object sender, SearchRequestedEventArgs e)
		{
			searchMatcher.SearchString = graphSearchControl1.SearchString;
			ObjectSelectControl.ObjectSelectionResult details = UpdateNodeList();
			if (searchMatcher.MatchAll && !graphSearchControl1.Filtering)
			{
				NoObjectsMatchLogic();
			}
			else
			{
				WarnObjectLoadFailed(
					string.Format(
					strings["XObjectsNotDisplayed"],
					details.ObjectsFlagged));
			}
		}

		private void htmlLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			#region The link always clears the search to make objects available.
			graphSearchControl1.ResetSearch();
			#endregion
		}

		/// <summary>
		/// Marshals to the UI thread and waits. The add button needs a selected object of a
		/// selected type; the list, search and select buttons need a selected database; and every
		/// control is disabled while busy.
		/// </summary>
		private void UpdateControlEnabledStates()
		{
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(UpdateControlEnabledStates_InvokeRequired));
				return;
            }

			bool dbSelected = (dbSelect.SelectedDatabaseCount > 0);
			bool objectsOfATypeSelected = (objSelect.SelectedCount > 0 && objSelect.TypeExistenceMap.HasSelection());

			bool notCloseApa = !CannotClose;

			dbSelect.Enabled = notCloseApa;
			btnAddSelectedToProject.Enabled = notCloseApa && objectsOfATypeSelected;
			btnClose.Enabled = notCloseApa;
			btnSelectAll.Enabled = notCloseApa && dbSelected;
			btnDeselectAll.Enabled = notCloseApa && dbSelected;
			objSelect.Enabled = notCloseApa && dbSelected;

			graphSearchControl1.Enabled = notCloseApa && dbSelected;
			// The title-bar close button follows the same busy rule as the Close button.
			NativeMethods.SetCloseButtonEnabled(this, notCloseApa);
		}

		private void objectSelect_SelectionChanged(object sender, EventArgs e)
		{
			UpdateControlEnabledStates();
		}

        /// <summary>
        /// Re-invokes itself through the label when called from a worker thread.
        /// </summary>
        private void Control_statustext(string status)
        {
            if (lblSpinnyThing.InvokeRequired)
            {
                lblSpinnyThing.Invoke(new StatusTextHandler(Control_statustext), new object[] { status });
                return;
            }
            lblSpinnyThing.Text = status;
        }

        /// <summary>
        /// Payload order matches SyncToDiagram: databases first, then object ids. A null payload,
        /// as in a load, leaves both null. Any action other than LoadObjects runs the diagram sync.
        /// It always returns null.
        /// </summary>
        public object RunConnect(object param)
        {
            var inputs = (object[])param;
            var dispatch = (WorkerAction)inputs[0];
            var modalParams = inputs[1] as object[];
            var objectIDsForSyncToDiagram = modalParams == null ? null : modalParams[1] as DatabaseObjectIdList;
            var databasesArgForSyncToDiagram = modalParams == null ? null : modalParams[0] as ILoginCollection;

            switch (dispatch)
            {
                case WorkerAction.LoadObjects:
                    LoadObjectsFromDB();
                    break;
                default:
                    AddObjectsToDiagram(objectIDsForSyncToDiagram, databasesArgForSyncToDiagram);
                    break;
            }

            return null;
        }

        public void PositionControl(object param)
        {
        }

        /// <summary>
        /// Brings the loading panel above the object list while work runs.
        /// </summary>
        public void ShowControl(object param)
        {
            spinnyThingPanel.BringToFront();
            spinnyThingPanel.Visible = true;
        }

        public void HideControl(object param)
        {
            spinnyThingPanel.Visible = false;
            spinnyThingPanel.SendToBack();
        }

        public void RefreshControl(object param)
        {
            // Invalidate followed by Update forces an immediate repaint, even while the UI thread
            // is busy with synchronous work.
            spinnyThingPanel.Invalidate();
            spinnyThingPanel.Update();
        }

		#region IProgressReporter Members
		/// <summary>
		/// The second argument is passed on as the percentage shown.
		/// </summary>
		public void ReportMessage(string message, int expectedMaxProgress)
		{
			progressMessage = message;
			ReportPercent(expectedMaxProgress);
		}

		public void ReportStatus(string message)
		{
			progressMessage = message;
			Control_statustext(progressMessage);
		}

		/// <summary>
		/// Formats the stored message together with the percentage, using the localized template.
		/// </summary>
		public void ReportPercent(int percent)
		{
            Control_statustext(string.Format(strings["MessageXPercentComplete"], progressMessage, percent));
		}
		#endregion

		/// <summary>
		/// Work started from this form cannot be cancelled.
		/// </summary>
		public bool Cancelled { get { return false; } }

		private void ResetGraphSearch()
		{
			graphSearchControl1.ResetSearchSilently();
		}

		/// <summary>
		/// Parameterless target for the MethodInvoker used when marshalling.
		/// </summary>
		private void UpdateControlEnabledStates_InvokeRequired()
		{
			UpdateControlEnabledStates();
		}

		private delegate void EnumerateObjectsHandler(DatabaseObjectIdList idList, ILoginCollection collection);
		private delegate void StatusTextHandler(string text);

		/// <summary>
		/// Selects which branch RunConnect runs.
		/// </summary>
		private enum WorkerAction
		{
			LoadObjects,
			AddObjects
		}
	}
}
