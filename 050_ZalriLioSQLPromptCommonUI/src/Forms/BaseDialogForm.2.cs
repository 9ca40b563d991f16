using System.ComponentModel;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Forms
{
    /// <summary>
    /// Summary description for BaseDialogForm.
    /// </summary>
    public class BaseDialogForm : BaseForm
    {
        public BaseDialogForm()
        {
            // The base constructor has already run the base setup, so the fixed border and hidden
            // minimise and maximise buttons set here override what the base form chose.
            InitializeComponent();
        }

        private IContainer components;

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
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // BaseDialogForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BaseDialogForm";
            this.ShowInTaskbar = false;
            this.Text = "BaseDialogForm";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
