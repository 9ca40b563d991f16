/*
 * Shows a modal dialog reporting a successful deployment. Its title, question label and
 * exit-button text come from resources and can each carry a {0} placeholder that is filled with
 * the product name. Callers use the static Show, which builds the form, shows it over the parent
 * and disposes it afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLToolsUI.DeployDialog
{
	public class SuccessMessageBox : ZalriLio.SQLToolsUI.Common.BaseForm
	{
		#region Designer generated code
		// Required designer variable.
		private System.ComponentModel.IContainer components = null;
        protected System.Windows.Forms.Panel m_ButtonPanel;
        private Button m_closeButton;
        private Button m_exitButton;
        private Label m_lblQuestion;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null ) components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Windows.Forms.GroupBox groupBox1;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuccessMessageBox));
            System.Windows.Forms.PictureBox pictureBox1;
            System.Windows.Forms.Label deploymentSuccessful;
            this.m_ButtonPanel = new System.Windows.Forms.Panel();
            this.m_exitButton = new System.Windows.Forms.Button();
            this.m_closeButton = new System.Windows.Forms.Button();
            this.m_lblQuestion = new System.Windows.Forms.Label();
            groupBox1 = new System.Windows.Forms.GroupBox();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            deploymentSuccessful = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
            this.m_ButtonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.BackColor = System.Drawing.Color.Black;
            groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            groupBox1.ForeColor = System.Drawing.Color.Black;
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // pictureBox1
            // 
            resources.ApplyResources(pictureBox1, "pictureBox1");
            pictureBox1.Name = "pictureBox1";
            pictureBox1.TabStop = false;
            // 
            // deploymentSuccessful
            // 
            resources.ApplyResources(deploymentSuccessful, "deploymentSuccessful");
            deploymentSuccessful.Name = "deploymentSuccessful";
            // 
            // m_ButtonPanel
            // 
            this.m_ButtonPanel.BackColor = System.Drawing.SystemColors.Control;
            this.m_ButtonPanel.Controls.Add(this.m_exitButton);
            this.m_ButtonPanel.Controls.Add(this.m_closeButton);
            resources.ApplyResources(this.m_ButtonPanel, "m_ButtonPanel");
            this.m_ButtonPanel.Name = "m_ButtonPanel";
            // 
            // m_exitButton
            // 
            resources.ApplyResources(this.m_exitButton, "m_ExitButton");
            this.m_exitButton.Name = "m_ExitButton";
            this.m_exitButton.UseVisualStyleBackColor = true;
            this.m_exitButton.Click += new System.EventHandler(this.exitButton_Click);
            // 
            // m_closeButton
            // 
            resources.ApplyResources(this.m_closeButton, "m_CloseButton");
            this.m_closeButton.Name = "m_CloseButton";
            this.m_closeButton.UseVisualStyleBackColor = true;
            // 
            // m_lblQuestion
            // 
            resources.ApplyResources(this.m_lblQuestion, "m_DoYouWantToExit");
            this.m_lblQuestion.Name = "m_DoYouWantToExit";
            // 
            // SuccessMessageBox
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.m_lblQuestion);
            this.Controls.Add(deploymentSuccessful);
            this.Controls.Add(pictureBox1);
            this.Controls.Add(groupBox1);
            this.Controls.Add(this.m_ButtonPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "SuccessMessageBox";
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
            this.m_ButtonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
        #endregion

        /// <summary>
        /// The using block disposes the form even if ShowDialog throws. The result is Yes when the
        /// exit button was clicked.
        /// </summary>
        public static DialogResult Show(IWin32Window parent, string productName)
        {
            using (SuccessMessageBox form = new SuccessMessageBox(productName))
                return form.ShowDialog(parent);
        }

		private SuccessMessageBox(string productName)
		{
            InitializeComponent();
            // The designer text is used as a format string, so a resource text of "Deploy {0}"
            // with product "X" becomes "Deploy X". Stray braces in the resource text would throw
            // FormatException.
            Text = string.Format(Text, productName);
            m_lblQuestion.Text = string.Format(m_lblQuestion.Text, productName);
            m_exitButton.Text = string.Format(m_exitButton.Text, productName);
            
            // Enter activates the exit button and Escape activates the close button.
            AcceptButton = m_exitButton;
            CancelButton = m_closeButton;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		}

        private void exitButton_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form is what makes ShowDialog return Yes to Show.
            DialogResult = DialogResult.Yes;
            Close();
        }
	}
}
