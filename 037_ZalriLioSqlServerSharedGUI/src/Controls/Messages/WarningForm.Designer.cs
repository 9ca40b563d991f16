using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.Honeycomb.Winforms;
using ZalriLio.SqlServer.SharedGUI.Properties;

namespace ZalriLio.SqlServer.SharedGUI.Controls.Messages
{
    public class WarningForm : HoneycombDialog
    {
        public WarningForm(string title, string description)
        {
            ObjectFactory.Inject(this);
            ProductImage = m_ApplicationConfiguration.DialogueIcon;
            InitializeComponent();
            m_Title.Text = title;
            m_Description.Text = description;
        }

        [Ninject.Inject]
        [Obfuscation(Exclude = true)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IApplicationConfiguration m_ApplicationConfiguration { get; set; }

        void m_Close_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        ///  Clean up any resources being used.
        ///  </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        ///  </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WarningForm));
            this.m_BottomPanel = new System.Windows.Forms.Panel();
            this.m_Close = new HoneycombButton();
            this.m_MiddlePanel = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_YellowBar = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.m_Title = new System.Windows.Forms.Label();
            this.m_Description = new System.Windows.Forms.RichTextBox();
            this.m_BottomPanel.SuspendLayout();
            this.m_MiddlePanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_BottomPanel
            // 
            this.m_BottomPanel.BackColor = Color.FromArgb(55, 55, 55);
            this.m_BottomPanel.Controls.Add(this.m_Close);
            this.m_BottomPanel.Dock = DockStyle.Bottom;
            this.m_BottomPanel.Location = new Point(0, 276);
            this.m_BottomPanel.Name = "m_BottomPanel";
            this.m_BottomPanel.Padding = new Padding(20, 5, 20, 5);
            this.m_BottomPanel.Size = new Size(534, 35);
            this.m_BottomPanel.TabIndex = 8;
            // 
            // m_Close
            // 
            this.m_Close.ButtonStyle = HoneycombButtonStyle.Primary;
            this.m_Close.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_Close.Dock = DockStyle.Right;
            this.m_Close.Location = new Point(414, 5);
            this.m_Close.Name = "m_Close";
            this.m_Close.Size = new Size(100, 25);
            this.m_Close.TabIndex = 0;
            this.m_Close.Text = "Close";
            this.m_Close.Click += new System.EventHandler(this.m_Close_Click);
            // 
            // m_MiddlePanel
            // 
            this.m_MiddlePanel.BackColor = Color.White;
            this.m_MiddlePanel.Controls.Add(this.tableLayoutPanel1);
            this.m_MiddlePanel.Dock = DockStyle.Fill;
            this.m_MiddlePanel.Location = new Point(0, 30);
            this.m_MiddlePanel.Name = "m_MiddlePanel";
            this.m_MiddlePanel.Padding = new Padding(20);
            this.m_MiddlePanel.Size = new Size(534, 246);
            this.m_MiddlePanel.TabIndex = 9;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 5F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.m_YellowBar, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.pictureBox1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_Title, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_Description, 2, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(20, 20);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(494, 206);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // m_YellowBar
            // 
            this.m_YellowBar.BackColor = Color.FromArgb(255, 227, 53);
            this.m_YellowBar.Dock = DockStyle.Fill;
            this.m_YellowBar.Location = new Point(0, 0);
            this.m_YellowBar.Margin = new Padding(0);
            this.m_YellowBar.Name = "m_YellowBar";
            this.tableLayoutPanel1.SetRowSpan(this.m_YellowBar, 2);
            this.m_YellowBar.Size = new Size(5, 206);
            this.m_YellowBar.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = SqlServer.SharedGUI.Properties.Resources.WarningIconLarge;
            this.pictureBox1.Location = new Point(25, 20);
            this.pictureBox1.Margin = new Padding(20);
            this.pictureBox1.Name = "pictureBox1";
            this.tableLayoutPanel1.SetRowSpan(this.pictureBox1, 2);
            this.pictureBox1.Size = new Size(24, 24);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // m_Title
            // 
            this.m_Title.AutoSize = true;
            this.m_Title.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.m_Title.Location = new Point(72, 0);
            this.m_Title.Name = "m_Title";
            this.m_Title.Padding = new Padding(0, 10, 0, 10);
            this.m_Title.Size = new Size(191, 41);
            this.m_Title.TabIndex = 2;
            this.m_Title.Text = "This is the message title";
            // 
            // m_Description
            // 
            this.m_Description.BackColor = Color.White;
            this.m_Description.BorderStyle = BorderStyle.None;
            this.m_Description.Dock = DockStyle.Fill;
            this.m_Description.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_Description.Location = new Point(72, 44);
            this.m_Description.Name = "m_Description";
            this.m_Description.ReadOnly = true;
            this.m_Description.ScrollBars = RichTextBoxScrollBars.Vertical;
            this.m_Description.Size = new Size(419, 159);
            this.m_Description.TabIndex = 3;
            this.m_Description.Text = resources.GetString("m_Description.Text");
            // 
            // WarningForm
            // 
            this.AcceptButton = this.m_Close;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.m_Close;
            this.ClientSize = new Size(534, 311);
            this.Controls.Add(this.m_MiddlePanel);
            this.Controls.Add(this.m_BottomPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(400, 250);
            this.Name = "WarningForm";
            this.Padding = new Padding(0, 30, 0, 0);
            this.Text = "Warning";
            this.m_BottomPanel.ResumeLayout(false);
            this.m_MiddlePanel.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        System.ComponentModel.IContainer components;
        Panel m_BottomPanel;
        HoneycombButton m_Close;
        Panel m_MiddlePanel;
        TableLayoutPanel tableLayoutPanel1;
        Panel m_YellowBar;
        PictureBox pictureBox1;
        Label m_Title;
        RichTextBox m_Description;
    }
}
