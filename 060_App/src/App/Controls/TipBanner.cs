/*
 * An information banner: a text label sits on a panel that is painted by hand as a face with a
 * drop shadow. Its close button raises CloseClick, so the owner decides what closing means.
 * Subscribing and unsubscribing use lock-free compare-and-swap loops on the shared delegate field.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using App.Core;
using DevExpress.XtraEditors.Controls;

namespace App.Controls
{
	internal class TipBanner : UserControl
	{
		private const int ShadowOffsetX = 4;
		private const int ShadowOffsetY = 4;
		private PanelControl panel;
		private Label label;
		private ButtonEdit closeBox;
		private EventHandler closeClick;
		private System.ComponentModel.Container components = null;

		public TipBanner()
		{
            this.InitializeComponent();
            if (!this.DesignMode)
            {
                // Applies the application's dialog font and the info text colour over the
                // designer's ControlDarkDark.
                this.label.Font = AppHost.Fonts.Dialog;
                this.label.ForeColor = System.Drawing.SystemColors.InfoText;
            }
		}

        /// <summary>
        /// Reads and writes the label, not the control's own inherited Text.
        /// </summary>
        public string Text
        {
            get
            {
                return this.label.Text;
            }
            set
            {
                this.label.Text = value;
            }
        }

		/// <summary>
		/// Each accessor reads the current delegate list, builds a combined or reduced copy, and
		/// stores it only if the field still holds what was read. If another thread changed the
		/// field first, the loop retries against that newer value.
		/// </summary>
		public event EventHandler CloseClick
		{
			add
			{
				EventHandler eventHandler = this.closeClick;
				EventHandler previous;
				do
				{
					previous = eventHandler;
					EventHandler updated = (EventHandler)Delegate.Combine(previous, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.closeClick, updated, previous);
				}
				while (eventHandler != previous);
			}
			remove
			{
				EventHandler eventHandler = this.closeClick;
				EventHandler previous;
				do
				{
					previous = eventHandler;
					EventHandler updated = (EventHandler)Delegate.Remove(previous, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.closeClick, updated, previous);
				}
				while (eventHandler != previous);
			}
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
            this.panel = new DevExpress.XtraEditors.PanelControl();
            this.closeBox = new DevExpress.XtraEditors.ButtonEdit();
            this.label = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.panel)).BeginInit();
            this.panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.closeBox.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel.Appearance.BackColor = System.Drawing.SystemColors.Info;
            this.panel.Appearance.BorderColor = System.Drawing.SystemColors.InfoText;
            this.panel.Appearance.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.panel.Appearance.Options.UseBackColor = true;
            this.panel.Appearance.Options.UseBorderColor = true;
            this.panel.Appearance.Options.UseForeColor = true;
            this.panel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panel.Controls.Add(this.closeBox);
            this.panel.Controls.Add(this.label);
            this.panel.Location = new System.Drawing.Point(0, 0);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(312, 48);
            this.panel.TabIndex = 0;
            this.panel.Text = "panelControl1";
            this.panel.Paint += new System.Windows.Forms.PaintEventHandler(this.panel_Paint);
            // 
            // closeBox
            // 
            this.closeBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.closeBox.EditValue = "buttonEdit1";
            this.closeBox.Location = new System.Drawing.Point(291, 2);
            this.closeBox.Name = "closeBox";
            this.closeBox.Properties.Appearance.BorderColor = System.Drawing.SystemColors.Info;
            this.closeBox.Properties.Appearance.Options.UseBorderColor = true;
            this.closeBox.Properties.AutoHeight = false;
            this.closeBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Close)});
            this.closeBox.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.UltraFlat;
            this.closeBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.closeBox.Size = new System.Drawing.Size(16, 16);
            this.closeBox.TabIndex = 3;
            this.closeBox.ButtonClick += new ButtonPressedEventHandler(this.closeBox_ButtonClick);
            // 
            // label
            // 
            this.label.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label.Location = new System.Drawing.Point(7, 7);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(282, 34);
            this.label.TabIndex = 2;
            this.label.Text = "label";
            // 
            // TipBanner
            // 
            this.Controls.Add(this.panel);
            this.Name = "TipBanner";
            this.Size = new System.Drawing.Size(312, 48);
            ((System.ComponentModel.ISupportInitialize)(this.panel)).EndInit();
            this.panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.closeBox.Properties)).EndInit();
            this.ResumeLayout(false);

        }

		/// <summary>
		/// For a 312x48 panel, the whole area is filled with Control colour, then a dark 308x44
		/// shadow at (4,4), then an Info-coloured 308x44 face at (0,0) with an outline. The shadow
		/// must come before the face, so that only a 4-pixel strip of shadow stays visible on the
		/// right and bottom.
		/// </summary>
		private void panel_Paint(object sender, PaintEventArgs e)
		{
            System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(0, 0, this.panel.Width, this.panel.Height);
            int faceWidth = this.panel.Width - 4;
            int faceHeight = this.panel.Height - 4;
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, faceWidth, faceHeight);
            System.Drawing.Rectangle shadowRect = new System.Drawing.Rectangle(4, 4, faceWidth, faceHeight);
            e.Graphics.FillRectangle(SystemBrushes.Control, rectangle);
            e.Graphics.FillRectangle(SystemBrushes.ControlDarkDark, shadowRect);
            using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(SystemColors.Info))
            {
                e.Graphics.FillRectangle(brush, rect);
            }
            e.Graphics.DrawRectangle(SystemPens.ControlDarkDark, rect);
		}

		/// <summary>
		/// Raises CloseClick with the banner as sender and empty arguments; with no subscribers,
		/// nothing happens.
		/// </summary>
		private void closeBox_ButtonClick(object sender, ButtonPressedEventArgs e)
		{
			if (this.closeClick != null)
			{
				this.closeClick(this, EventArgs.Empty);
			}
		}
	}
}
