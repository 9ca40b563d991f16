/*
 * Gives BaseForm a fixed dialog frame: InitializeComponent, run from the constructor, sets a fixed
 * dialog border, hides the minimize and maximize boxes and keeps the form off the taskbar.
 */
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Forms
{
    public class BaseDialogForm : BaseForm
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        System.ComponentModel.IContainer components;

        public BaseDialogForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            SuspendLayout();

            //Set up the form
            AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(292, 266);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "BaseDialogForm";
            ShowInTaskbar = false;
            Text = "BaseDialogForm";

            ResumeLayout(false);
        }
    }
}
