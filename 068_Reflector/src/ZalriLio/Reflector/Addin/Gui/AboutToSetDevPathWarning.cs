/*
 * Designer-built warning dialog showing an image label, a message from resources and two buttons
 * whose DialogResult values are OK and Cancel, so ShowDialog returns the button pressed.
 */
using System.Windows.Forms;
using App.Resources;

namespace ZalriLio.Reflector.Addin.Gui
{
    public class AboutToSetDevPathWarning : Form
    {
		public AboutToSetDevPathWarning()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
			base.Dispose(disposing);
        }

		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutToSetDevPathWarning));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.yesButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Image = ((System.Drawing.Image)(resources.GetObject(StringTable2.TextAt195568Len52())));
            this.label1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.Location = new System.Drawing.Point(12, 14);
            this.label1.Name = StringTable2.TextAt79776Len40();
            this.label1.Size = new System.Drawing.Size(19, 13);
            this.label1.TabIndex = 0;
			this.label1.Text = "    ";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(44, 14);
            this.label2.Name = StringTable2.ReadFragment194188Len38();
            this.label2.Size = new System.Drawing.Size(474, 169);
            this.label2.TabIndex = 1;
            this.label2.Text = resources.GetString(StringTable2.ReadFragment194188Len48());
            // 
            // yesButton
            // 
            this.yesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.yesButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.yesButton.Location = new System.Drawing.Point(376, 206);
            this.yesButton.Name = StringTable2.TextAt227710Len22();
            this.yesButton.Size = new System.Drawing.Size(75, 23);
            this.yesButton.TabIndex = 2;
            this.yesButton.Text = StringTable2.TextAt46336Len4();
            this.yesButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(457, 206);
            this.cancelButton.Name = StringTable2.TextAt131186Len30();
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = StringTable2.TextAt12868Len12();
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // AboutToSetDevPathWarning
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(538, 233);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.yesButton);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AboutToSetDevPathWarning";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = StringTable2.ReadFragment193320Len40();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

		private System.ComponentModel.IContainer components;
        private Label label1;
		private Label label2;
        private Button yesButton;
        private Button cancelButton;
    }
}
