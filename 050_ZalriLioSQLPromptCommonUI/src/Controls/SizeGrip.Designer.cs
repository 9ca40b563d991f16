using System.ComponentModel;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Controls
{
    partial class SizeGrip
    {
        private IContainer components = null;
        private PictureBox _pictureBox;
        private Timer backupTimer;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SizeGrip));
            _pictureBox = new System.Windows.Forms.PictureBox();
            backupTimer = new Timer(components);
            ((System.ComponentModel.ISupportInitialize)_pictureBox).BeginInit();
            this.SuspendLayout();
            // 
            // _pictureBox
            // 
            _pictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            _pictureBox.Cursor = Cursors.SizeNWSE;
            _pictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            _pictureBox.Image = ((System.Drawing.Image)(resources.GetObject("_pictureBox.Image")));
            _pictureBox.Location = new System.Drawing.Point(0, 0);
            _pictureBox.Name = "_pictureBox";
            _pictureBox.Size = new System.Drawing.Size(16, 16);
            _pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            _pictureBox.TabIndex = 0;
            _pictureBox.TabStop = false;
            _pictureBox.MouseMove += _pictureBox_MouseMove;
            _pictureBox.MouseDown += _pictureBox_MouseDown;
            _pictureBox.MouseUp += _pictureBox_MouseUp;

            // 
            // backupTimer
            // 
            // 20 ms - fast enough that the user won't notice, slow enough that the cpu won't fly off.
            backupTimer.Interval = 20;
            backupTimer.Tick += backupTimer_Tick;

            // 
            // SizeGrip
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(_pictureBox);
            this.Name = "SizeGrip";
            this.Size = new System.Drawing.Size(16, 16);
            ((System.ComponentModel.ISupportInitialize)(_pictureBox)).EndInit();
            this.ResumeLayout(false);
        }

    }
}
