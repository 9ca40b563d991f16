/*
 * Shows the header of a three-step rename wizard: a title, three numbered step labels with small
 * marker images beside them, an image on the right and a light rule along the bottom. Setting
 * State recolours the labels and swaps the markers, so earlier steps show a tick, the current step
 * a blob and later steps nothing. Setting ObjectType rewrites the title for columns and
 * parameters. InitializeComponent must run before either setter, because both change controls it
 * creates.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLPrompt.CommonUI.Resources;

namespace ZalriLio.SQLPrompt.CommonUI.Dialogs
{
	internal sealed class Level2ObjectRenameHeader : UserControl
	{
		public enum HeaderState
		{
			None,

			SpecifyName,
			
			ReviewWarnings,
			
			ViewScript
		}

		/// <summary>
		/// Backing field for State. None and values outside the switch are stored but leave every
		/// label and marker as it was.
		/// </summary>
		private HeaderState _state;
		
		private ObjectType _objectType;
		
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Label lblTitle;
		
		private System.Windows.Forms.Label lblStep1;
		
		private System.Windows.Forms.Label lblStep2;
		
		private System.Windows.Forms.Label lblStep3;
		
		private System.Windows.Forms.PictureBox pbStep1;
		
		private System.Windows.Forms.PictureBox pictureBox1;
		
		private System.Windows.Forms.Panel panel1;
		
		private System.Windows.Forms.Panel pHorizontalLine;
		
		private System.Windows.Forms.PictureBox pbStep2;
		
		private System.Windows.Forms.PictureBox pbStep3;
		
		public Level2ObjectRenameHeader() => this.InitializeComponent();

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Sets the state of the header.")]
        [Category("Custom")]
        public HeaderState State
		{
			get => this._state;
			set
			{
				this._state = value;
				Image tick = Images.Tick;
				Image step = Images.RedBlob;
				// Current and earlier steps get ControlText and later steps get GrayText. For
				// example, ReviewWarnings makes steps 1 and 2 dark, ticks step 1, puts the blob on
				// step 2 and clears step 3.
				switch (this._state)
				{
					case HeaderState.SpecifyName:
						this.lblStep1.ForeColor = SystemColors.ControlText;
						this.lblStep2.ForeColor = SystemColors.GrayText;
						this.lblStep3.ForeColor = SystemColors.GrayText;
						this.pbStep1.Image = step;
						this.pbStep2.Image = null;
						this.pbStep3.Image = null;
						return;
					case HeaderState.ReviewWarnings:
						this.lblStep1.ForeColor = SystemColors.ControlText;
						this.lblStep2.ForeColor = SystemColors.ControlText;
						this.lblStep3.ForeColor = SystemColors.GrayText;
						this.pbStep1.Image = tick;
						this.pbStep2.Image = step;
						this.pbStep3.Image = null;
						return;
					case HeaderState.ViewScript:
						this.lblStep1.ForeColor = SystemColors.ControlText;
						this.lblStep2.ForeColor = SystemColors.ControlText;
						this.lblStep3.ForeColor = SystemColors.ControlText;
						this.pbStep1.Image = tick;
						this.pbStep2.Image = tick;
						this.pbStep3.Image = step;
						return;
					default:
						return;
				}
			}
		}
		
		internal ObjectType ObjectType
		{
			get => this._objectType;
			set
			{
				this._objectType = value;
				// Types not listed keep the current title, which at first is the text set in
				// InitializeComponent.
				this.lblTitle.Text = this._objectType switch
				{
					ObjectType.Column => "To rename the column:",
					ObjectType.Parameter => "To rename the parameter:",
					ObjectType.ColumnPrimaryKey => "To rename the column:",
					ObjectType.ParameterPrimaryKey => "To rename the parameter:",
					_ => this.lblTitle.Text,
				};
			}
		}

		private void pHorizontalLine_Paint(object sender, PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			// The panel is one pixel high, so only row 0 is drawn. The end point comes from this
			// control's width, not the panel's: at width 620 the line runs from x 10 to x 600.
			graphics.DrawLine(Pens.LightGray, 10, 0, this.Size.Width - 20, 0);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(Level2ObjectRenameHeader));
			this.lblTitle = new global::System.Windows.Forms.Label();
			this.lblStep1 = new global::System.Windows.Forms.Label();
			this.lblStep2 = new global::System.Windows.Forms.Label();
			this.lblStep3 = new global::System.Windows.Forms.Label();
			this.pbStep1 = new global::System.Windows.Forms.PictureBox();
			this.pictureBox1 = new global::System.Windows.Forms.PictureBox();
			this.panel1 = new global::System.Windows.Forms.Panel();
			this.pHorizontalLine = new global::System.Windows.Forms.Panel();
			this.pbStep2 = new global::System.Windows.Forms.PictureBox();
			this.pbStep3 = new global::System.Windows.Forms.PictureBox();
			((global::System.ComponentModel.ISupportInitialize)(this.pbStep1)).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.panel1.SuspendLayout();
			((global::System.ComponentModel.ISupportInitialize)(this.pbStep2)).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)(this.pbStep3)).BeginInit();
			base.SuspendLayout();
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25f, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, 0);
			this.lblTitle.Location = new global::System.Drawing.Point(7, 8);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new global::System.Drawing.Size(163, 13);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "To rename a  level 2 object";
			this.lblStep1.AutoSize = true;
			this.lblStep1.Location = new global::System.Drawing.Point(33, 30);
			this.lblStep1.Name = "lblStep1";
			this.lblStep1.Size = new global::System.Drawing.Size(124, 13);
			this.lblStep1.TabIndex = 1;
			this.lblStep1.Text = "1. Specify the new name";
			this.lblStep2.AutoSize = true;
			this.lblStep2.Location = new global::System.Drawing.Point(33, 46);
			this.lblStep2.Name = "lblStep2";
			this.lblStep2.Size = new global::System.Drawing.Size(237, 13);
			this.lblStep2.TabIndex = 2;
			this.lblStep2.Text = "2. Review the warnings and summary information";
			this.lblStep3.AutoSize = true;
			this.lblStep3.Location = new global::System.Drawing.Point(33, 62);
			this.lblStep3.Name = "lblStep3";
			this.lblStep3.Size = new global::System.Drawing.Size(198, 13);
			this.lblStep3.TabIndex = 3;
			this.lblStep3.Text = "3. View the rename script in a new query";
			this.pbStep1.Location = new global::System.Drawing.Point(19, 33);
			this.pbStep1.Name = "pbStep1";
			this.pbStep1.Size = new global::System.Drawing.Size(8, 8);
			this.pbStep1.TabIndex = 4;
			this.pbStep1.TabStop = false;
			this.pictureBox1.Image = (global::System.Drawing.Image)resources.GetObject("pictureBox1.Image");
			this.pictureBox1.Location = new global::System.Drawing.Point(30, 15);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new global::System.Drawing.Size(132, 42);
			this.pictureBox1.TabIndex = 5;
			this.pictureBox1.TabStop = false;
			this.panel1.Controls.Add(this.pictureBox1);
			this.panel1.Dock = global::System.Windows.Forms.DockStyle.Right;
			this.panel1.Location = new global::System.Drawing.Point(453, 2);
			this.panel1.Name = "panel1";
			this.panel1.Size = new global::System.Drawing.Size(165, 85);
			this.panel1.TabIndex = 6;
			this.pHorizontalLine.Dock = global::System.Windows.Forms.DockStyle.Bottom;
			this.pHorizontalLine.Location = new global::System.Drawing.Point(2, 87);
			this.pHorizontalLine.Margin = new global::System.Windows.Forms.Padding(0);
			this.pHorizontalLine.MaximumSize = new global::System.Drawing.Size(0, 1);
			this.pHorizontalLine.MinimumSize = new global::System.Drawing.Size(0, 1);
			this.pHorizontalLine.Name = "pHorizontalLine";
			this.pHorizontalLine.Size = new global::System.Drawing.Size(616, 1);
			this.pHorizontalLine.TabIndex = 7;
			this.pHorizontalLine.Paint += new global::System.Windows.Forms.PaintEventHandler(pHorizontalLine_Paint);
			this.pbStep2.Location = new global::System.Drawing.Point(19, 49);
			this.pbStep2.Name = "pbStep2";
			this.pbStep2.Size = new global::System.Drawing.Size(8, 8);
			this.pbStep2.TabIndex = 8;
			this.pbStep2.TabStop = false;
			this.pbStep3.Location = new global::System.Drawing.Point(19, 65);
			this.pbStep3.Name = "pbStep3";
			this.pbStep3.Size = new global::System.Drawing.Size(8, 8);
			this.pbStep3.TabIndex = 9;
			this.pbStep3.TabStop = false;
			base.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Inherit;
			base.Controls.Add(this.pbStep3);
			base.Controls.Add(this.pbStep2);
			base.Controls.Add(this.panel1);
			base.Controls.Add(this.pbStep1);
			base.Controls.Add(this.lblStep3);
			base.Controls.Add(this.lblStep2);
			base.Controls.Add(this.lblStep1);
			base.Controls.Add(this.lblTitle);
			base.Controls.Add(this.pHorizontalLine);
			base.Name = "Level2ObjectRenameHeader";
			base.Padding = new global::System.Windows.Forms.Padding(2);
			base.Size = new global::System.Drawing.Size(620, 90);
			((global::System.ComponentModel.ISupportInitialize)(this.pbStep1)).EndInit();
			((global::System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.panel1.ResumeLayout(false);
			((global::System.ComponentModel.ISupportInitialize)(this.pbStep2)).EndInit();
			((global::System.ComponentModel.ISupportInitialize)(this.pbStep3)).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
