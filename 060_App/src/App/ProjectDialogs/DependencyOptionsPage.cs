/*
 * A user control that shows and edits a DependencyOptions object: whether the "used by" and "uses"
 * chains are followed, how many levels deep or all of them, and whether external and unresolved
 * references are added. Assigning Settings stores the object and copies its values into the
 * checkboxes and text boxes. ApplySettings writes the controls back into that same object, so
 * callers assign Settings, let the user edit, then call ApplySettings. Checkbox handlers and
 * RefreshFromSettings all end in UpdateControlStates, which keeps the enabled states and level
 * texts consistent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using App.Core;
using Settings;

namespace App.ProjectDialogs
{
	internal class DependencyOptionsPage : DevExpress.XtraEditors.XtraUserControl
	{
		private System.Windows.Forms.Label label6;
		private DevExpress.XtraEditors.SimpleButton button3;
		private System.Windows.Forms.CheckBox chkBringUsedBy;
		private System.Windows.Forms.CheckBox chkBringUses;
		private System.Windows.Forms.CheckBox chkAllUsedByLevels;
		private System.Windows.Forms.CheckBox chkAllUsesLevels;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label8;
		private static readonly ResourceStrings resourceStrings;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.TextBox txtUsedByLevels;
		private System.Windows.Forms.TextBox txtUsesLevels;
		private System.Windows.Forms.CheckBox chkBringExternalAndUnresolved;
		/// <summary>
		/// Mutated in place by ApplySettings and ResetToDefaults, so whoever supplied it through
		/// Settings sees the edits without reading the property again.
		/// </summary>
		private DependencyOptions options = new DependencyOptions();

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private readonly System.ComponentModel.Container components = null;

		static DependencyOptionsPage()
		{
			resourceStrings = AppHost.CreateResourceStrings( "Projects.DependencyOptionsPage" );
		}

		public DependencyOptionsPage()
		{
			InitializeComponent();
			// The localized texts replace the designer defaults only outside design mode.
			if( ! base.DesignMode ) ApplyResourceStrings();
		}

		public DependencyOptions Settings
		{
			get
			{
				return options;
			}
			set
			{
				options = value;
				RefreshFromSettings();
			}
		}

		public void RefreshFromSettings()
		{
			int usedByChainLength = options.UsedByChainLength;
			int usesChainLength = options.UsesChainLength;
			// A chain length of 0 means the chain is off. For example, UsedByChainLength 3 with
			// BringEntireUsedByChain false gives a checked box, the text "3" and all-levels
			// unchecked.
			chkBringUsedBy.Checked = ( usedByChainLength != 0 );
			if( options.BringEntireUsedByChain ) txtUsedByLevels.Text = (0).ToString();
			else txtUsedByLevels.Text = usedByChainLength.ToString();
			chkBringUses.Checked = ( usesChainLength != 0 );
			if( options.BringEntireUsesChain ) txtUsesLevels.Text = (0).ToString();
			else txtUsesLevels.Text = usesChainLength.ToString();
			// These must come after the chain checkboxes are set: setting those raises their
			// CheckedChanged handlers, which force all-levels on, and these lines then restore the
			// stored values.
			chkAllUsedByLevels.Checked = options.BringEntireUsedByChain;
			chkAllUsesLevels.Checked = options.BringEntireUsesChain;
			chkBringExternalAndUnresolved.Checked = options.AddExternalAndUnresolvedReferences;
			UpdateControlStates();
		}

		public void ApplySettings()
		{
			if( chkBringUsedBy.Checked )
			{
				if( chkAllUsedByLevels.Checked ) options.BringEntireUsedByChain = true;
				else
				{
					try
					{
						// Empty or non-numeric text makes int.Parse throw, and the catch falls
						// back to the whole chain instead of keeping the old length.
						options.UsedByChainLength = int.Parse( txtUsedByLevels.Text );
					}
					catch( Exception )
					{
						options.BringEntireUsedByChain = true;
					}
				}
			}
			else
			{
				// Writing 0 is how the chain is switched off; RefreshFromSettings reads 0 back as
				// an unchecked box.
				options.UsedByChainLength = 0;
			}
			if( chkBringUses.Checked )
			{
				if( chkAllUsesLevels.Checked ) options.BringEntireUsesChain = true;
				else
				{
					try
					{
						options.UsesChainLength = int.Parse( txtUsesLevels.Text );
					}
					catch( Exception )
					{
						options.BringEntireUsesChain = true;
					}
				}
			}
			else
			{
				options.UsesChainLength = 0;
			}
			options.AddExternalAndUnresolvedReferences = chkBringExternalAndUnresolved.Checked;
		}

		public void ResetToDefaults()
		{
			// Copies defaults into the existing object rather than replacing it, so the reference
			// held by callers stays valid.
			options.CopyFrom( new DependencyOptions() );
			RefreshFromSettings();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void ApplyResourceStrings()
		{
			label6.Text = resourceStrings[ "lblWhenAddingToGraph" ];
			chkBringUsedBy.Text = resourceStrings[ "chkBringUsedBy" ];
			chkBringUses.Text = resourceStrings[ "chkBringUses" ];
			label1.Text = resourceStrings[ "lblUsedByLevels" ];
			label8.Text = resourceStrings[ "lblUsesLevels" ];
			chkAllUsedByLevels.Text = resourceStrings[ "chkAllUsedByLevels" ];
			chkAllUsesLevels.Text = resourceStrings[ "chkAllUsesLevels" ];
			chkBringExternalAndUnresolved.Text = resourceStrings[ "chkBringExternalAndUnresolved" ];
			button3.Text = resourceStrings[ "btnReset" ];
		}

		private void UpdateControlStates()
		{
			chkAllUsedByLevels.Enabled = chkBringUsedBy.Checked;
			chkAllUsesLevels.Enabled = chkBringUses.Checked;
			// A level count can be typed only when the chain is on and all-levels is off.
			txtUsedByLevels.Enabled = ! chkAllUsedByLevels.Checked & chkBringUsedBy.Checked;
			txtUsesLevels.Enabled = ! chkAllUsesLevels.Checked & chkBringUses.Checked;
			try
			{
				// A box that becomes editable while showing 0, as it does after the whole chain
				// was selected, is set to "1". For example, unchecking all-levels on a box showing
				// "0" turns it into "1". Unparsable text is left as it is, because the exception
				// is swallowed.
				if( txtUsedByLevels.Enabled )
				{
					if( int.Parse( txtUsedByLevels.Text ) == 0 ) txtUsedByLevels.Text = (1).ToString();
				}
			}
			catch( Exception ) {}
			try
			{
				if( txtUsesLevels.Enabled )
				{
					if( int.Parse( txtUsesLevels.Text ) == 0 ) txtUsesLevels.Text = (1).ToString();
				}
			}
			catch( Exception ) {}
		}

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager( typeof( DependencyOptionsPage ) );
			this.label6 = new System.Windows.Forms.Label();
			this.chkBringUsedBy = new System.Windows.Forms.CheckBox();
			this.chkBringUses = new System.Windows.Forms.CheckBox();
			this.txtUsedByLevels = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.chkAllUsedByLevels = new System.Windows.Forms.CheckBox();
			this.chkAllUsesLevels = new System.Windows.Forms.CheckBox();
			this.label8 = new System.Windows.Forms.Label();
			this.txtUsesLevels = new System.Windows.Forms.TextBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.button3 = new DevExpress.XtraEditors.SimpleButton();
			this.chkBringExternalAndUnresolved = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// label6
			// 
			this.label6.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) 
				| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.label6.Location = new System.Drawing.Point( 8, 8 );
			this.label6.Name = "lblWhenAddingToGraph";
			this.label6.Size = new System.Drawing.Size( 304, 16 );
			this.label6.TabIndex = 1;
			this.label6.Text = "When adding objects to the diagram:";
			// 
			// chkBringUsedBy
			// 
			this.chkBringUsedBy.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) 
				| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.chkBringUsedBy.Location = new System.Drawing.Point( 48, 40 );
			this.chkBringUsedBy.Name = "chkBringUsedBy";
			this.chkBringUsedBy.Size = new System.Drawing.Size( 288, 32 );
			this.chkBringUsedBy.TabIndex = 2;
			this.chkBringUsedBy.Text = "Add objects which";
			this.chkBringUsedBy.CheckedChanged += new System.EventHandler( this.chkBringUsedBy_CheckedChanged );
			// 
			// chkBringUses
			// 
			this.chkBringUses.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) 
				| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.chkBringUses.Location = new System.Drawing.Point( 48, 144 );
			this.chkBringUses.Name = "chkBringUses";
			this.chkBringUses.Size = new System.Drawing.Size( 288, 32 );
			this.chkBringUses.TabIndex = 6;
			this.chkBringUses.Text = "Add objects which";
			this.chkBringUses.CheckedChanged += new System.EventHandler( this.chkBringUses_CheckedChanged );
			// 
			// txtUsedByLevels
			// 
			this.txtUsedByLevels.Location = new System.Drawing.Point( 64, 96 );
			this.txtUsedByLevels.Name = "txtUsedByLevels";
			this.txtUsedByLevels.Size = new System.Drawing.Size( 56, 21 );
			this.txtUsedByLevels.TabIndex = 4;
			this.txtUsedByLevels.Text = "";
			// 
			// label1
			// 
			this.label1.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) 
				| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.label1.Location = new System.Drawing.Point( 128, 104 );
			this.label1.Name = "lblUsedByLevels";
			this.label1.Size = new System.Drawing.Size( 184, 16 );
			this.label1.TabIndex = 5;
			this.label1.Text = "levels";
			// 
			// chkAllUsedByLevels
			// 
			this.chkAllUsedByLevels.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) 
				| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.chkAllUsedByLevels.Location = new System.Drawing.Point( 64, 72 );
			this.chkAllUsedByLevels.Name = "chkAllUsedByLevels";
			this.chkAllUsedByLevels.Size = new System.Drawing.Size( 248, 16 );
			this.chkAllUsedByLevels.TabIndex = 3;
			this.chkAllUsedByLevels.Text = "All levels";
			this.chkAllUsedByLevels.CheckedChanged += new System.EventHandler( this.chkAllUsedByLevels_CheckedChanged );
			// 
			// chkAllUsesLevels
			// 
			this.chkAllUsesLevels.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) 
				| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.chkAllUsesLevels.Location = new System.Drawing.Point( 64, 176 );
			this.chkAllUsesLevels.Name = "chkAllUsesLevels";
			this.chkAllUsesLevels.Size = new System.Drawing.Size( 248, 16 );
			this.chkAllUsesLevels.TabIndex = 7;
			this.chkAllUsesLevels.Text = "All levels";
			this.chkAllUsesLevels.CheckedChanged += new System.EventHandler( this.chkAllUsesLevels_CheckedChanged );
			// 
			// label8
			// 
			this.label8.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) 
				| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.label8.Location = new System.Drawing.Point( 128, 208 );
			this.label8.Name = "label1";
			this.label8.Size = new System.Drawing.Size( 184, 16 );
			this.label8.TabIndex = 9;
			this.label8.Text = "levels";
			// 
			// txtUsesLevels
			// 
			this.txtUsesLevels.Location = new System.Drawing.Point( 64, 200 );
			this.txtUsesLevels.Name = "txtUsesLevels";
			this.txtUsesLevels.Size = new System.Drawing.Size( 56, 21 );
			this.txtUsesLevels.TabIndex = 8;
			this.txtUsesLevels.Text = "";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ( ( System.Drawing.Image )( resources.GetObject( "pictureBox1.Image" ) ) );
			this.pictureBox1.Location = new System.Drawing.Point( 8, 48 );
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size( 32, 32 );
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabIndex = 11;
			this.pictureBox1.TabStop = false;
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = ( ( System.Drawing.Image )( resources.GetObject( "pictureBox2.Image" ) ) );
			this.pictureBox2.Location = new System.Drawing.Point( 8, 144 );
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size( 32, 32 );
			this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox2.TabIndex = 12;
			this.pictureBox2.TabStop = false;
			// 
			// button3
			// 
			this.button3.Location = new System.Drawing.Point( 24, 296 );
			this.button3.Name = "btnReset";
			this.button3.Size = new System.Drawing.Size( 208, 23 );
			this.button3.TabIndex = 11;
			this.button3.Text = "&Reset";
			this.button3.Visible = false;
			this.button3.Click += new System.EventHandler( this.button3_Click );
			// 
			// chkBringExternalAndUnresolved
			// 
			this.chkBringExternalAndUnresolved.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) 
				| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.chkBringExternalAndUnresolved.Location = new System.Drawing.Point( 48, 248 );
			this.chkBringExternalAndUnresolved.Name = "chkBringExternalAndUnresolved";
			this.chkBringExternalAndUnresolved.Size = new System.Drawing.Size( 288, 32 );
			this.chkBringExternalAndUnresolved.TabIndex = 10;
			this.chkBringExternalAndUnresolved.Text = "Addexternalandunresolvedreferences";
			this.chkBringExternalAndUnresolved.CheckedChanged += new System.EventHandler( this.chkBringExternalAndUnresolved_CheckedChanged );
			// 
			// DependencyOptionsPage
			// 
			this.Controls.Add( this.chkBringExternalAndUnresolved );
			this.Controls.Add( this.button3 );
			this.Controls.Add( this.pictureBox2 );
			this.Controls.Add( this.pictureBox1 );
			this.Controls.Add( this.chkAllUsesLevels );
			this.Controls.Add( this.label8 );
			this.Controls.Add( this.txtUsesLevels );
			this.Controls.Add( this.chkAllUsedByLevels );
			this.Controls.Add( this.label1 );
			this.Controls.Add( this.txtUsedByLevels );
			this.Controls.Add( this.chkBringUses );
			this.Controls.Add( this.chkBringUsedBy );
			this.Controls.Add( this.label6 );
			this.Font = new System.Drawing.Font( "Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( System.Byte )( 0 ) ) );
			this.Name = "DependencyOptionsPage";
			this.Size = new System.Drawing.Size( 352, 336 );
			this.Load += new System.EventHandler( this.DependencyOptionsPage_Load );
			this.ResumeLayout( false );
		}
		#endregion

		private void button3_Click( object sender, System.EventArgs e )
		{
			ResetToDefaults();
		}

		private void chkBringUsedBy_CheckedChanged( object sender, System.EventArgs e )
		{
			// Turning a chain on starts it at all levels, and turning it off clears all-levels.
			// Changing all-levels raises its own handler, but the explicit call also covers the
			// case where its value does not change.
			if( chkBringUsedBy.Checked ) chkAllUsedByLevels.Checked = true;
			else chkAllUsedByLevels.Checked = false;
			UpdateControlStates();
		}

		private void chkBringUses_CheckedChanged( object sender, System.EventArgs e )
		{
			if( chkBringUses.Checked ) chkAllUsesLevels.Checked = true;
			else chkAllUsesLevels.Checked = false;
			UpdateControlStates();
		}

		private void chkAllUsedByLevels_CheckedChanged( object sender, System.EventArgs e )
		{
			UpdateControlStates();
		}

		private void chkAllUsesLevels_CheckedChanged( object sender, System.EventArgs e )
		{
			UpdateControlStates();
		}

		private void chkBringExternalAndUnresolved_CheckedChanged( object sender, System.EventArgs e )
		{
		}

		private void DependencyOptionsPage_Load( object sender, System.EventArgs e )
		{
		}
	}
}
