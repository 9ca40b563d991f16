using System.ComponentModel;
using System.Windows.Forms;
using System;
using System.Drawing;
using ZalriLio.SQLToolsUI.ApplicationHandling;

namespace ZalriLio.SQLToolsUI.Synchronization
{
	public class SyncPageBase : System.Windows.Forms.UserControl
	{
		/// <summary>
        /// Required designer variable.
        /// </summary>
        private Container components;
		private string m_OverviewTitle;
		private readonly SynchronizationWizard m_ParentForm;
	    private Label m_SyncStepTitle;
	    private Label m_SyncStepDescription;
		/// <summary>
		/// The designer sizes are kept so SetTextLabelSizes can restore them after a derived page's
		/// own layout has changed the labels.
		/// </summary>
		private readonly Size m_SyncStepTitleSize;
		private readonly Size m_SyncStepDescriptionSize;
		/// <summary>
		/// Event that gets triggered when the valid state of the sync page is changes.
		/// </summary>
		public virtual event EventHandler<ValidationChangedEventArgs> ValidationChanged;

        /// <summary>
		/// Creates a SyncPageBase, which is the base class used by all wizard pages.
		/// </summary>
		protected SyncPageBase()
		{
			InitializeComponent();

            m_SyncStepDescription.ForeColor = ApplicationConfiguration.Colors.LightGrayTextColor;
            
            m_SyncStepTitle.ForeColor = ApplicationConfiguration.Colors.LightGrayTextColor;

            // Save the sizes for later use.
            m_SyncStepTitleSize = m_SyncStepTitle.Size;
			m_SyncStepDescriptionSize = m_SyncStepDescription.Size;
		}

        /// <summary>
        /// Initializes a new instance of the SyncPageBase class.
        /// </summary>
		protected SyncPageBase(SynchronizationWizard parent)
			: this()
		{
			// Pages built with the parameterless constructor have no parent, and Executor then
			// throws.
			m_ParentForm = parent;
		}

		/// <summary>
		/// Gets the form this page is used in.
		/// </summary>
		public SynchronizationWizard ParentForm
		{
			get { return m_ParentForm; }
		}

		/// <summary>
		/// Gets the engine that holds the settings for the wizards current state.
		/// </summary>
		protected SynchronizationWizardExecutor Executor
		{
			get { return m_ParentForm.GetExecutor(); }
		}

        /// <summary>
        /// Gets or sets the text associated with this control.
        /// </summary>
		[Category("Appearance")]
		[DefaultValue(""), 
		Browsable(true), 
		Description("The sync step title"), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), 
		Bindable(true)]
		public override sealed string Text
		{
			get { return base.Text; }
			set
			{
				// The base text and the visible title label are kept in step.
				base.Text = value;
				m_SyncStepTitle.Text = value;
			}
		}


		/// <summary>
		/// Gets or sets the overview title shown for this page in the SyncNavigationPanel.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(""), 
		Description("The sync step overview title (in the top left of the wizard)")]
		public string SyncStepOverview
		{
			get { return m_OverviewTitle; }
			set { m_OverviewTitle = value; }
		}

		/// <summary>
		/// Gets or sets the description of the page.
		/// </summary>
		[Category("Appearance")]
        [DefaultValue("")]
		[Description("The sync step description")]
		public string SyncStepDescription
		{
            get { return m_SyncStepDescription.Text; }
            set { m_SyncStepDescription.Text = value; }
		}

		/// <summary>
		/// Fires the ValidationChanged event.
		/// </summary>
		/// <param name="isValid">Whether the page is valid.</param>
		protected void OnValidationChanged(bool isValid)
		{
			if (ValidationChanged != null)
			{
				ValidationChanged(this, new ValidationChangedEventArgs(isValid));
			}
		}

		/// <summary>
		/// Sets an appopriate size for the title and description labels.
		/// </summary>
		protected void SetTextLabelSizes()
		{
			m_SyncStepTitle.Size = m_SyncStepTitleSize;
			m_SyncStepDescription.Size = m_SyncStepDescriptionSize;
		}

		/// <summary>
		/// Does whatever work the page needs done to populate itself.
		/// </summary>
		/// <returns>Whether the work executed correctly.</returns>
		public virtual DialogResult DoPopulationWork()
		{
			return DialogResult.OK;
		}

		/// <summary>
		/// Saves the page's current state back into an engine.
		/// </summary>
		/// <param name="moveNext">Indicates if the parent page is asking for state to be saved because they want to move to the net page.</param>
		/// <returns>Whether validation succeeded.</returns>
		public virtual bool SaveState(bool moveNext)
		{
			return true;
		}

		/// <summary>
		/// Sets the textLabel to the number text in a manner than keeps it close to the same screen position
		/// </summary>
		/// <param name="numberLabel"></param>
		/// <param name="textLabel"></param>
		/// <param name="number"></param>
		protected static void SetObjectCount(Label numberLabel, Label textLabel, int number)
		{
			// The label's width is read before and after setting the text, so this relies on the
			// number label resizing itself. The text label moves by the change in width: going
			// from 9 to 10 moves it right by one digit's width.
			int currentWidth = numberLabel.Width;
			numberLabel.Text = number.ToString();
			int newWidth = numberLabel.Width;
			textLabel.Left += (newWidth - currentWidth);
		}

		/// <summary>
		/// Gets the context help id for the current page.
		/// </summary>
		public virtual int ContextHelpId
		{
			// -1 means the page has no context help.
			get { return -1; }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            this.m_SyncStepTitle = new System.Windows.Forms.Label();
            this.m_SyncStepDescription = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_SyncStepTitle
            // 
            this.m_SyncStepTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SyncStepTitle.Font = new System.Drawing.Font("Tahoma", 15.25F, System.Drawing.FontStyle.Bold);
            this.m_SyncStepTitle.Location = new System.Drawing.Point(3, 7);
            this.m_SyncStepTitle.Name = "m_SyncStepTitle";
            this.m_SyncStepTitle.Size = new System.Drawing.Size(853, 28);
            this.m_SyncStepTitle.TabIndex = 0;
            this.m_SyncStepTitle.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // m_SyncStepDescription
            // 
            this.m_SyncStepDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SyncStepDescription.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.m_SyncStepDescription.Location = new System.Drawing.Point(3, 35);
            this.m_SyncStepDescription.Name = "m_SyncStepDescription";
            this.m_SyncStepDescription.Size = new System.Drawing.Size(853, 18);
            this.m_SyncStepDescription.TabIndex = 1;
            this.m_SyncStepDescription.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // SyncPageBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.m_SyncStepDescription);
            this.Controls.Add(this.m_SyncStepTitle);
            this.Name = "SyncPageBase";
            this.Size = new System.Drawing.Size(869, 404);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
