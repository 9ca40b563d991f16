using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Dialogs
{
    sealed partial class Level1ObjectRenameHeader
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof (Level1ObjectRenameHeader));
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblStep1 = new System.Windows.Forms.Label();
            this.lblStep2 = new System.Windows.Forms.Label();
            this.lblStep3 = new System.Windows.Forms.Label();
            this.pbStep1 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pHorizontalLine = new System.Windows.Forms.Panel();
            this.pbStep2 = new System.Windows.Forms.PictureBox();
            this.pbStep3 = new System.Windows.Forms.PictureBox();
            ((ISupportInitialize)(this.pbStep1)).BeginInit();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)(this.pbStep2)).BeginInit();
            ((ISupportInitialize)(this.pbStep3)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte) (0)));
            this.lblTitle.Location = new Point(7, 8);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(163, 13);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "To rename a  level 1 object";
            // 
            // lblStep1
            // 
            this.lblStep1.AutoSize = true;
            this.lblStep1.Location = new Point(33, 30);
            this.lblStep1.Name = "lblStep1";
            this.lblStep1.Size = new Size(115, 13);
            this.lblStep1.TabIndex = 1;
            this.lblStep1.Text = "1. Specify a new name";
            // 
            // lblStep2
            // 
            this.lblStep2.AutoSize = true;
            this.lblStep2.Location = new Point(33, 46);
            this.lblStep2.Name = "lblStep2";
            this.lblStep2.Size = new Size(237, 13);
            this.lblStep2.TabIndex = 2;
            this.lblStep2.Text = "2. Review the warnings and summary information";
            // 
            // lblStep3
            // 
            this.lblStep3.AutoSize = true;
            this.lblStep3.Location = new Point(33, 62);
            this.lblStep3.Name = "lblStep3";
            this.lblStep3.Size = new Size(198, 13);
            this.lblStep3.TabIndex = 3;
            this.lblStep3.Text = "3. View the rename script in a new query";
            // 
            // pbStep1
            // 
            this.pbStep1.Location = new Point(19, 33);
            this.pbStep1.Name = "pbStep1";
            this.pbStep1.Size = new Size(8, 8);
            this.pbStep1.TabIndex = 4;
            this.pbStep1.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((Image) (resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new Point(30, 15);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(132, 42);
            this.pictureBox1.TabIndex = 5;
            this.pictureBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Dock = DockStyle.Right;
            this.panel1.Location = new Point(453, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(165, 86);
            this.panel1.TabIndex = 6;
            // 
            // pHorizontalLine
            // 
            this.pHorizontalLine.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.pHorizontalLine.Location = new Point(2, 87);
            this.pHorizontalLine.Margin = new Padding(0);
            this.pHorizontalLine.MaximumSize = new Size(0, 1);
            this.pHorizontalLine.MinimumSize = new Size(0, 1);
            this.pHorizontalLine.Name = "pHorizontalLine";
            this.pHorizontalLine.Size = new Size(616, 1);
            this.pHorizontalLine.TabIndex = 7;
            this.pHorizontalLine.Paint += new PaintEventHandler(this.pHorizontalLine_Paint);
            // 
            // pbStep2
            // 
            this.pbStep2.Location = new Point(19, 49);
            this.pbStep2.Name = "pbStep2";
            this.pbStep2.Size = new Size(8, 8);
            this.pbStep2.TabIndex = 8;
            this.pbStep2.TabStop = false;
            // 
            // pbStep3
            // 
            this.pbStep3.Location = new Point(19, 65);
            this.pbStep3.Name = "pbStep3";
            this.pbStep3.Size = new Size(8, 8);
            this.pbStep3.TabIndex = 9;
            this.pbStep3.TabStop = false;
            // 
            // Level1ObjectRenameHeader
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.pbStep3);
            this.Controls.Add(this.pbStep2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pbStep1);
            this.Controls.Add(this.lblStep3);
            this.Controls.Add(this.lblStep2);
            this.Controls.Add(this.lblStep1);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pHorizontalLine);
            this.Name = "Level1ObjectRenameHeader";
            this.Padding = new Padding(2);
            this.Size = new Size(620, 90);
            ((ISupportInitialize)(this.pbStep1)).EndInit();
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            ((ISupportInitialize)(this.pbStep2)).EndInit();
            ((ISupportInitialize)(this.pbStep3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private Label lblTitle;
        private Label lblStep1;
        private Label lblStep2;
        private Label lblStep3;
        private PictureBox pbStep1;
        private PictureBox pictureBox1;
        private Panel panel1;
        private Panel pHorizontalLine;
        private PictureBox pbStep2;
        private PictureBox pbStep3;
    }
}
