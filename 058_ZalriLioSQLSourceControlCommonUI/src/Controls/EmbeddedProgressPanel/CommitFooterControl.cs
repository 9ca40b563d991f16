using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Shared.Controls.UI;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.Shared.Controls.Utils;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.EmbeddedProgressPanel
{
    /// <summary>
    /// The footer of the embedded commit progress panel. Allows the panel to contain either "Ok" or
    /// "Cancel" buttons.
    /// </summary>
    public class CommitFooterControl : FormattableUserControl
    {
        /// <summary>
        /// Copy of the Ok or Cancel event's delegate taken when the button mode is set. Handlers
        /// added after that call are not invoked. Null until a SetButtonTo method runs.
        /// </summary>
        private EventHandler<EventArgs> m_CurrentOpChanged;

        /// <summary>
        /// Fired when the user presses the okay button. Only occurs after the task is complete (whether
        /// successful or with errors) but before the user closes the panel.
        /// </summary>
        public event EventHandler<EventArgs> OkButtonClicked;

        /// <summary>
        /// Fired when the user presses the cancel button.
        /// </summary>
        public event EventHandler<EventArgs> CancelButtonClicked;

        public CommitFooterControl()
        {
            InitializeComponent();

            // These must be set manually -- seems if we set it in the designer the control falls back to zeros
            // when the containing Dialog switches from the neutral to IDE-specific language.
            CornerRadius = 13;
            BorderThickness = 2;
            BorderColour = Color.FromArgb(161, 190, 234);
            BackgroundColour = Color.FromArgb(228, 237, 249);
            ShowShadow = false;

            var uiOptions = ServiceLocator.Get<UIOptions>();
            m_CloseAutomatically.Text = Resources.CommonUI.UiStrings.UiStrings.CloseCommitProgressTabAutomatically;
            m_CloseAutomatically.Checked = uiOptions.CloseProgressDialogsOnCompletion;
            // Each toggle is written straight to the shared UIOptions, so the choice carries over
            // to the next panel that reads it.
            m_CloseAutomatically.CheckedChanged += (sender, args) =>
            {
                uiOptions.CloseProgressDialogsOnCompletion = m_CloseAutomatically.Checked;
            };
            
            // Scales the designer size (75x23) once. A second call would scale the result again.
            ScaleForDpi();
        }

        /// <summary>
        /// Does nothing before a SetButtonTo method has run, or if no handlers were subscribed when
        /// it ran.
        /// </summary>
        private void ButtonClicked(object sender, EventArgs e)
        {
            if (m_CurrentOpChanged == null)
            {
                return;
            }

            m_CurrentOpChanged(this, e);
        }

        public bool CloseAutomatically => m_CloseAutomatically.Checked;

        /// <summary>
        /// Makes the footer display an OK button.
        /// </summary>
        public void SetButtonToOk()
        {
            // When the footer is hosted in a form, clicking also sets that form's DialogResult.
            m_Button.DialogResult = DialogResult.OK;
            m_Button.Text = @"OK";
            // Re-read on every mode change, so subscribe to OkButtonClicked before calling this.
            m_CurrentOpChanged = OkButtonClicked;
        }

        /// <summary>
        /// Makes the footer display a Cancel button.
        /// </summary>
        public void SetButtonToCancel()
        {
            m_Button.DialogResult = DialogResult.Cancel;
            m_Button.Text = @"Cancel";
            m_CurrentOpChanged = CancelButtonClicked;
        }

        private void ScaleForDpi()
        {
            m_Button.Size = new Size(DrawingUtils.ScaleForDpi(m_Button.Size.Width), DrawingUtils.ScaleForDpi(m_Button.Size.Height));
        }

        private void InitializeComponent()
        {
            this.m_Button = new System.Windows.Forms.Button();
            this.m_CloseAutomatically = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // m_Button
            // 
            this.m_Button.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.m_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_Button.Location = new System.Drawing.Point(673, 25);
            this.m_Button.Name = "m_Button";
            this.m_Button.Size = new System.Drawing.Size(75, 23);
            this.m_Button.TabIndex = 5;
            this.m_Button.Text = "Cancel";
            this.m_Button.UseVisualStyleBackColor = true;
            this.m_Button.Click += new System.EventHandler(this.ButtonClicked);
            // 
            // m_CloseAutomatically
            // 
            this.m_CloseAutomatically.AutoSize = true;
            this.m_CloseAutomatically.Location = new System.Drawing.Point(37, 29);
            this.m_CloseAutomatically.Name = "m_CloseAutomatically";
            this.m_CloseAutomatically.Size = new System.Drawing.Size(238, 17);
            this.m_CloseAutomatically.TabIndex = 3;
            this.m_CloseAutomatically.Text = "Close automatically on successful completion";
            this.m_CloseAutomatically.UseVisualStyleBackColor = true;
            // 
            // CommitFooterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_Button);
            this.Controls.Add(this.m_CloseAutomatically);
            this.Name = "CommitFooterControl";
            this.Padding = new System.Windows.Forms.Padding(6, 6, 6, 10);
            this.Size = new System.Drawing.Size(785, 73);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private IContainer components;

        private Button m_Button;
        private CheckBox m_CloseAutomatically;
    }
}
