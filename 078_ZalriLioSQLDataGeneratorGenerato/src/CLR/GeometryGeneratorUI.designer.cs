using ZalriLio.SQLDataGenerator.Generators.Properties;
namespace ZalriLio.SQLDataGenerator.Generators.CLR
{
    partial class GeometryGeneratorUI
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
            this.m_MinX = new System.Windows.Forms.NumericUpDown();
            this.m_MaxX = new System.Windows.Forms.NumericUpDown();
            this.m_MaxY = new System.Windows.Forms.NumericUpDown();
            this.m_MinY = new System.Windows.Forms.NumericUpDown();
            this.m_MinXLabel = new System.Windows.Forms.Label();
            this.m_MaxXLabel = new System.Windows.Forms.Label();
            this.m_MinYLabel = new System.Windows.Forms.Label();
            this.m_MaxYLabel = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_MinX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_MaxX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_MaxY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_MinY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_MinX
            // 
            this.m_MinX.Location = new System.Drawing.Point(44, 96);
            this.m_MinX.Name = "m_MinX";
            this.m_MinX.Size = new System.Drawing.Size(94, 20);
            this.m_MinX.TabIndex = 1;
            this.m_MinX.ValueChanged += new System.EventHandler(this.m_MinX_ValueChanged);
            // 
            // m_MaxX
            // 
            this.m_MaxX.Location = new System.Drawing.Point(188, 96);
            this.m_MaxX.Name = "m_MaxX";
            this.m_MaxX.Size = new System.Drawing.Size(94, 20);
            this.m_MaxX.TabIndex = 2;
            this.m_MaxX.ValueChanged += new System.EventHandler(this.m_MaxX_ValueChanged);
            // 
            // m_MaxY
            // 
            this.m_MaxY.Location = new System.Drawing.Point(268, 15);
            this.m_MaxY.Name = "m_MaxY";
            this.m_MaxY.Size = new System.Drawing.Size(94, 20);
            this.m_MaxY.TabIndex = 3;
            this.m_MaxY.ValueChanged += new System.EventHandler(this.m_MaxY_ValueChanged);
            // 
            // m_MinY
            // 
            this.m_MinY.Location = new System.Drawing.Point(268, 41);
            this.m_MinY.Name = "m_MinY";
            this.m_MinY.Size = new System.Drawing.Size(94, 20);
            this.m_MinY.TabIndex = 4;
            this.m_MinY.ValueChanged += new System.EventHandler(this.m_MinY_ValueChanged);
            // 
            // m_MinXLabel
            // 
            this.m_MinXLabel.AutoSize = true;
            this.m_MinXLabel.Location = new System.Drawing.Point(3, 98);
            this.m_MinXLabel.Name = "m_MinXLabel";
            this.m_MinXLabel.Size = new System.Drawing.Size(35, 13);
            this.m_MinXLabel.TabIndex = 5;
            this.m_MinXLabel.Text = "Min x:";
            // 
            // m_MaxXLabel
            // 
            this.m_MaxXLabel.AutoSize = true;
            this.m_MaxXLabel.Location = new System.Drawing.Point(144, 98);
            this.m_MaxXLabel.Name = "m_MaxXLabel";
            this.m_MaxXLabel.Size = new System.Drawing.Size(38, 13);
            this.m_MaxXLabel.TabIndex = 6;
            this.m_MaxXLabel.Text = "Max x:";
            // 
            // m_MinYLabel
            // 
            this.m_MinYLabel.AutoSize = true;
            this.m_MinYLabel.Location = new System.Drawing.Point(227, 43);
            this.m_MinYLabel.Name = "m_MinYLabel";
            this.m_MinYLabel.Size = new System.Drawing.Size(35, 13);
            this.m_MinYLabel.TabIndex = 7;
            this.m_MinYLabel.Text = "Min y:";
            // 
            // m_MaxYLabel
            // 
            this.m_MaxYLabel.AutoSize = true;
            this.m_MaxYLabel.Location = new System.Drawing.Point(224, 17);
            this.m_MaxYLabel.Name = "m_MaxYLabel";
            this.m_MaxYLabel.Size = new System.Drawing.Size(38, 13);
            this.m_MaxYLabel.TabIndex = 8;
            this.m_MaxYLabel.Text = "Max y:";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Properties.Resources.geometory;
            this.pictureBox1.Location = new System.Drawing.Point(73, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(148, 87);
            this.pictureBox1.TabIndex = 9;
            this.pictureBox1.TabStop = false;
            // 
            // GeometryGeneratorUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.m_MinY);
            this.Controls.Add(this.m_MaxY);
            this.Controls.Add(this.m_MinYLabel);
            this.Controls.Add(this.m_MaxYLabel);
            this.Controls.Add(this.m_MinXLabel);
            this.Controls.Add(this.m_MinX);
            this.Controls.Add(this.m_MaxXLabel);
            this.Controls.Add(this.m_MaxX);
            this.Name = "GeometryGeneratorUI";
            this.Size = new System.Drawing.Size(379, 150);
            ((System.ComponentModel.ISupportInitialize)(this.m_MinX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_MaxX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_MaxY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_MinY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.NumericUpDown m_MinX;
        private System.Windows.Forms.NumericUpDown m_MaxX;
        private System.Windows.Forms.NumericUpDown m_MaxY;
        private System.Windows.Forms.NumericUpDown m_MinY;
        private System.Windows.Forms.Label m_MinXLabel;
        private System.Windows.Forms.Label m_MaxXLabel;
        private System.Windows.Forms.Label m_MinYLabel;
        private System.Windows.Forms.Label m_MaxYLabel;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
