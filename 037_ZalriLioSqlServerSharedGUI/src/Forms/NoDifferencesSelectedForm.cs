/*
 * Fixed-size dialog that tells the user no objects were selected for deployment, with explanatory
 * text, the caller's image and one OK button that closes it. The constructor runs the designer
 * layout first and then sets the title, scaled picture, product icon and bottom panel look, so
 * these values replace the designer defaults.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.Honeycomb.Winforms.ScreenResolution;
using ZalriLio.Honeycomb.Winforms;

namespace ZalriLio.SqlServer.SharedGUI.Forms
{
	public class NoDifferencesSelectedForm : HoneycombDialog
	{
		private IContainer components;

		private Label m_TopLabel;
		private Label m_DescriptionLabel;
		private Panel m_BottomPanel;
		private PictureBox m_PictureBox;
		private HoneycombButton m_OkButton;
		private TableLayoutPanel tableLayoutPanel1;

		public NoDifferencesSelectedForm(Image image, Image iconImage)
		{
			InitializeComponent();

			this.Text = "Deployment Wizard - No objects selected";

			m_PictureBox.Image = image.Scale();
			ProductImage = iconImage;
			// In high contrast mode the panel uses the system window color instead of the fixed
			// gray.
			m_BottomPanel.BackColor = SystemInformation.HighContrast ? SystemColors.Window : HoneycombColors.Gray6;
			m_BottomPanel.BorderStyle = BorderStyle.None;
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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(NoDifferencesSelectedForm));
			m_TopLabel = new Label();
			m_DescriptionLabel = new Label();
			m_BottomPanel = new Panel();
			m_OkButton = new HoneycombButton();
			m_PictureBox = new PictureBox();
			tableLayoutPanel1 = new TableLayoutPanel();
			m_BottomPanel.SuspendLayout();
			((ISupportInitialize)(m_PictureBox)).BeginInit();
			tableLayoutPanel1.SuspendLayout();
			SuspendLayout();
			// 
			// m_TopLabel
			// 
			m_TopLabel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) 
						| AnchorStyles.Right)));
			m_TopLabel.AutoSize = true;
			m_TopLabel.FlatStyle = FlatStyle.System;
			m_TopLabel.Location = new Point(10, 10);
			m_TopLabel.Margin = new Padding(10);
			m_TopLabel.Name = "m_TopLabel";
			m_TopLabel.Size = new Size(561, 15);
			m_TopLabel.TabIndex = 6;
			m_TopLabel.TabStop = true;
			m_TopLabel.Text = "You have not selected any objects to deploy.";
			// 
			// m_DescriptionLabel
			// 
			m_DescriptionLabel.FlatStyle = FlatStyle.System;
			m_DescriptionLabel.Location = new Point(10, 45);
			m_DescriptionLabel.Margin = new Padding(10, 10, 10, 10);
			m_DescriptionLabel.Name = "m_DescriptionLabel";
			m_DescriptionLabel.Size = new Size(555, 35);
			m_DescriptionLabel.TabIndex = 7;
			m_DescriptionLabel.TabStop = true;
			m_DescriptionLabel.Text = "To run the Deployment Wizard, you must first select the objects you want to deploy" +
	" using the checkboxes in the comparison results pane:";
			// 
			// m_BottomPanel
			// 
			m_BottomPanel.BackColor = SystemColors.Menu;
			m_BottomPanel.BorderStyle = BorderStyle.FixedSingle;
			m_BottomPanel.Controls.Add(m_OkButton);
			m_BottomPanel.Dock = DockStyle.Bottom;
			m_BottomPanel.Location = new Point(0, 396);
			m_BottomPanel.Name = "m_BottomPanel";
			m_BottomPanel.Size = new Size(581, 35);
			m_BottomPanel.TabIndex = 8;
			// 
			// m_OkButton
			// 
			m_OkButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			m_OkButton.ButtonStyle = HoneycombButtonStyle.Default;
			m_OkButton.DialogResult = DialogResult.Cancel;
			m_OkButton.FlatStyle = FlatStyle.Flat;
			m_OkButton.Location = new Point(437, 4);
			m_OkButton.Name = "m_OkButton";
			m_OkButton.Size = new Size(121, 24);
			m_OkButton.TabIndex = 0;
			m_OkButton.Text = "OK";
			m_OkButton.UseVisualStyleBackColor = true;
			// 
			// m_PictureBox
			// 
			m_PictureBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) 
						| AnchorStyles.Right)));
			m_PictureBox.Location = new Point(3, 93);
			m_PictureBox.Name = "m_PictureBox";
			m_PictureBox.Size = new Size(575, 265);
			m_PictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
			m_PictureBox.TabIndex = 9;
			m_PictureBox.TabStop = false;
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.ColumnCount = 1;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			tableLayoutPanel1.Controls.Add(m_PictureBox, 0, 2);
			tableLayoutPanel1.Controls.Add(m_DescriptionLabel, 0, 1);
			tableLayoutPanel1.Controls.Add(m_TopLabel, 0, 0);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Location = new Point(0, 35);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 3;
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 96F));
			tableLayoutPanel1.Size = new Size(581, 361);
			tableLayoutPanel1.TabIndex = 10;
			// 
			// NoDifferencesSelectedForm
			// 
			AcceptButton = m_OkButton;
			AutoScaleDimensions = new SizeF(7F, 15F);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = SystemColors.Window;
			CancelButton = m_OkButton;
			ClientSize = new Size(581, 431);
			Controls.Add(tableLayoutPanel1);
			Controls.Add(m_BottomPanel);
			ForeColor = SystemColors.WindowText;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Icon = ((Icon)(resources.GetObject("$this.Icon")));
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "NoDifferencesSelectedForm";
			m_BottomPanel.ResumeLayout(false);
            ((ISupportInitialize)(m_PictureBox)).EndInit();
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			ResumeLayout(false);

		}
	}
}
