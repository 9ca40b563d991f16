using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Controls.TextBoxes
{
    partial class LineDifferences
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LineDifferences));
            this.m_LeftDatabaseImage = new PictureBox();
            this.m_RightDatabaseImage = new PictureBox();
            this.m_RightTextBox = new SingleLineSqlTextBox();
            this.m_LeftTextBox = new SingleLineSqlTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_LeftDatabaseImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_RightDatabaseImage)).BeginInit();
            this.SuspendLayout();
            // 
            // m_LeftDatabaseImage
            // 
            this.m_LeftDatabaseImage.Image = ((System.Drawing.Image)(resources.GetObject("m_LeftDatabaseImage.Image")));
            this.m_LeftDatabaseImage.Location = new System.Drawing.Point(0, 0);
            this.m_LeftDatabaseImage.Margin = new Padding(4);
            this.m_LeftDatabaseImage.Name = "m_LeftDatabaseImage";
            this.m_LeftDatabaseImage.Size = new System.Drawing.Size(27, 30);
            this.m_LeftDatabaseImage.SizeMode = PictureBoxSizeMode.CenterImage;
            this.m_LeftDatabaseImage.TabIndex = 2;
            this.m_LeftDatabaseImage.TabStop = false;
            // 
            // m_RightDatabaseImage
            // 
            this.m_RightDatabaseImage.Image = ((System.Drawing.Image)(resources.GetObject("m_RightDatabaseImage.Image")));
            this.m_RightDatabaseImage.Location = new System.Drawing.Point(0, 28);
            this.m_RightDatabaseImage.Margin = new Padding(4);
            this.m_RightDatabaseImage.Name = "m_RightDatabaseImage";
            this.m_RightDatabaseImage.Size = new System.Drawing.Size(27, 30);
            this.m_RightDatabaseImage.SizeMode = PictureBoxSizeMode.CenterImage;
            this.m_RightDatabaseImage.TabIndex = 3;
            this.m_RightDatabaseImage.TabStop = false;
            // 
            // m_RightTextBox
            // 
            this.m_RightTextBox.CaseSensitiveSearch = false;
            this.m_RightTextBox.CollapsibleTextBox = null;
            this.m_RightTextBox.Font = new System.Drawing.Font("Lucida Console", 9.75F);
            this.m_RightTextBox.HighlightCurrentLine = false;
            this.m_RightTextBox.LeftSide = false;
            this.m_RightTextBox.Location = new System.Drawing.Point(27, 28);
            this.m_RightTextBox.Margin = new Padding(4);
            this.m_RightTextBox.Name = "m_RightTextBox";
            this.m_RightTextBox.ScrollBars = ScrollBars.None;
            this.m_RightTextBox.Size = new System.Drawing.Size(432, 30);
            this.m_RightTextBox.TabIndex = 1;
            // 
            // m_LeftTextBox
            // 
            this.m_LeftTextBox.CaseSensitiveSearch = false;
            this.m_LeftTextBox.CollapsibleTextBox = null;
            this.m_LeftTextBox.Font = new System.Drawing.Font("Lucida Console", 9.75F);
            this.m_LeftTextBox.HighlightCurrentLine = false;
            this.m_LeftTextBox.LeftSide = true;
            this.m_LeftTextBox.Location = new System.Drawing.Point(27, 0);
            this.m_LeftTextBox.Margin = new Padding(4);
            this.m_LeftTextBox.Name = "m_LeftTextBox";
            this.m_LeftTextBox.ScrollBars = ScrollBars.None;
            this.m_LeftTextBox.Size = new System.Drawing.Size(432, 30);
            this.m_LeftTextBox.TabIndex = 0;
            // 
            // LineDifferences
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((byte)(255)), ((byte)(255)), ((byte)(192)));
            this.Controls.Add(this.m_RightDatabaseImage);
            this.Controls.Add(this.m_LeftDatabaseImage);
            this.Controls.Add(this.m_RightTextBox);
            this.Controls.Add(this.m_LeftTextBox);
            this.Margin = new Padding(4);
            this.Name = "LineDifferences";
            this.Size = new System.Drawing.Size(494, 59);
            ((System.ComponentModel.ISupportInitialize)(this.m_LeftDatabaseImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_RightDatabaseImage)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private SingleLineSqlTextBox m_LeftTextBox;
        private SingleLineSqlTextBox m_RightTextBox;
        private PictureBox m_LeftDatabaseImage;
        private PictureBox m_RightDatabaseImage;
    }
}
