/*
 * Modal dialog that asks for one signed offset to apply to every seed value at once; callers show
 * it, check for DialogResult.OK, then read SeedOffset.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLDataGenerator.UI.Forms.GlobalIncrementSeed
{
    public class ChangeSeed : Form
    {
        private IContainer components;
        private Button m_OK;
        private Button m_Cancel;
        private Label label1;
        private NumericUpDown numericUpDown1;
        private Label label2;
        private Panel panel16;
        private Panel panel12;
        private Panel panel15;
        private Panel panel9;

        public ChangeSeed()
        {
            InitializeComponent();
        }
    
        /// <summary>
        /// Converts the spinner's decimal value to int; the spinner shows whole numbers from -100
        /// to 100 and starts at 1.
        /// </summary>
        public int SeedOffset
        {
            get
            {
                return Convert.ToInt32(numericUpDown1.Value);
            }
        }

        private void m_OK_Click ( object sender, EventArgs e )
        {
            // Setting DialogResult before Close makes the caller's ShowDialog return OK, while
            // Cancel returns Cancel through its button's own DialogResult.
            DialogResult = DialogResult.OK;
            Close();   
        }

        private void ChangeSeed_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            SeedConflicts.DisplayHelp(0);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ChangeSeed));
            this.m_OK = new Button();
            this.m_Cancel = new Button();
            this.label1 = new Label();
            this.numericUpDown1 = new NumericUpDown();
            this.label2 = new Label();
            this.panel16 = new Panel();
            this.panel12 = new Panel();
            this.panel15 = new Panel();
            this.panel9 = new Panel();
            ((ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_OK
            // 
            this.m_OK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_OK.Location = new Point(193, 110);
            this.m_OK.Name = "m_OK";
            this.m_OK.Size = new Size(75, 23);
            this.m_OK.TabIndex = 3;
            this.m_OK.Text = "OK";
            this.m_OK.UseVisualStyleBackColor = true;
            this.m_OK.Click += new EventHandler(this.m_OK_Click);
            // 
            // m_Cancel
            // 
            this.m_Cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_Cancel.DialogResult = DialogResult.Cancel;
            this.m_Cancel.Location = new Point(274, 110);
            this.m_Cancel.Name = "m_Cancel";
            this.m_Cancel.Size = new Size(75, 23);
            this.m_Cancel.TabIndex = 4;
            this.m_Cancel.Text = "Cancel";
            this.m_Cancel.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(97, 53);
            this.label1.Name = "label1";
            this.label1.Size = new Size(90, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Change &Seed by:";
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Location = new Point(193, 51);
            this.numericUpDown1.Minimum = new decimal(new int[] { 100, 0, 0, int.MinValue });
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new Size(73, 21);
            this.numericUpDown1.TabIndex = 2;
            this.numericUpDown1.TextAlign = HorizontalAlignment.Right;
            this.numericUpDown1.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(15, 13);
            this.label2.Name = "label2";
            this.label2.Size = new Size(197, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Increment all your seed values at once.";
            // 
            // panel16
            // 
            this.panel16.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel16.BackColor = SystemColors.ButtonShadow;
            this.panel16.Location = new Point(-71, 99);
            this.panel16.Name = "panel16";
            this.panel16.Size = new Size(506, 1);
            this.panel16.TabIndex = 36;
            // 
            // panel12
            // 
            this.panel12.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel12.BackColor = SystemColors.ButtonShadow;
            this.panel12.Location = new Point(-71, 99);
            this.panel12.Name = "panel12";
            this.panel12.Size = new Size(506, 1);
            this.panel12.TabIndex = 37;
            // 
            // panel15
            // 
            this.panel15.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel15.BackColor = SystemColors.ButtonShadow;
            this.panel15.Location = new Point(-71, 99);
            this.panel15.Name = "panel15";
            this.panel15.Size = new Size(506, 1);
            this.panel15.TabIndex = 38;
            // 
            // panel9
            // 
            this.panel9.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel9.BackColor = SystemColors.ButtonShadow;
            this.panel9.Location = new Point(-74, 99);
            this.panel9.Name = "panel9";
            this.panel9.Size = new Size(506, 1);
            this.panel9.TabIndex = 35;
            // 
            // ChangeSeed
            // 
            this.AcceptButton = this.m_OK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.m_Cancel;
            this.ClientSize = new Size(361, 145);
            this.Controls.Add(this.panel16);
            this.Controls.Add(this.panel12);
            this.Controls.Add(this.panel15);
            this.Controls.Add(this.panel9);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.numericUpDown1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_Cancel);
            this.Controls.Add(this.m_OK);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangeSeed";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Change All Seed Values";
            this.HelpRequested += new HelpEventHandler(this.ChangeSeed_HelpRequested);
            ((ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
