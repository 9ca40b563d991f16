using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraTab;
using DevExpress.XtraEditors;
using App.Core;

namespace ZalriLio.DependencyViewer.UI.Forms
{
	internal partial class NodePropertiesForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Label lblNameValue;
		private System.Windows.Forms.Label lblDBValue;
		private System.Windows.Forms.Label lblDB;
		private System.Windows.Forms.Label lblTypeValue;
		private System.Windows.Forms.Label lblType;
		private System.Windows.Forms.Label lblServerValue;
		
		private System.Windows.Forms.Label lblServer;

		private XtraTabControl tabs;
		private XtraTabPage pageNodeGeneral;
		private System.Windows.Forms.PictureBox picType;
		private SimpleButton btnResetBackColor;
		private System.Windows.Forms.Label lblBackColorPreview;
		private System.Windows.Forms.Label lblBackColor;
		private System.Windows.Forms.Label lblDBColorPreview;
		private SimpleButton btnResetForeColor;
		private System.Windows.Forms.Label lblForeColorPreview;
		private System.Windows.Forms.Label lblForeColor;

		private XtraTabPage pageNodeDebug;
		private System.Windows.Forms.RichTextBox rtbDebug;
		private XtraTabPage pageNodeScript;
		private ZalriLio.Shared.Controls.SQL.LargeTextBox scriptTextBox;
		private SimpleButton btnClose;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public NodePropertiesForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			if (!DesignMode)
			{
				InitialiseFormLocalisation();

				StartPosition = FormStartPosition.Manual;

				try
				{
					Rectangle bounds = new Rectangle(AppHost.Settings.PropertiesFormLocation, AppHost.Settings.PropertiesFormSize);
					NativeMethods.SetWindowBounds(this, bounds, FormWindowState.Normal);
				}
				catch (ViewerException)
				{
					Left = AppHost.MainForm.Left + AppHost.MainForm.Width / 2 - Width / 2;
					Top = AppHost.MainForm.Top + AppHost.MainForm.Height / 2 - Height / 2;
					WindowState = FormWindowState.Normal;
				}
				this.Load += new EventHandler(this.NodePropertiesForm_Load);
				this.nodeStatesChangedHandler = new EventHandler(this.Controller_NodeStatesChangedBatch);
				pageNodeDebug.PageVisible = false;
			}
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resourceManager = new System.ComponentModel.ComponentResourceManager(typeof(NodePropertiesForm));
			this.tabs = new DevExpress.XtraTab.XtraTabControl();
			this.pageNodeGeneral = new DevExpress.XtraTab.XtraTabPage();
			this.picType = new System.Windows.Forms.PictureBox();
			this.btnResetBackColor = new DevExpress.XtraEditors.SimpleButton();
			this.lblBackColorPreview = new System.Windows.Forms.Label();
			this.lblTypeValue = new System.Windows.Forms.Label();
			this.lblType = new System.Windows.Forms.Label();
			this.lblName = new System.Windows.Forms.Label();
			this.lblDBValue = new System.Windows.Forms.Label();
			this.lblDB = new System.Windows.Forms.Label();
			this.lblServer = new System.Windows.Forms.Label();
			this.lblServerValue = new System.Windows.Forms.Label();
			this.lblBackColor = new System.Windows.Forms.Label();
			this.lblDBColorPreview = new System.Windows.Forms.Label();
			this.lblNameValue = new System.Windows.Forms.Label();
			this.btnResetForeColor = new DevExpress.XtraEditors.SimpleButton();
			this.lblForeColorPreview = new System.Windows.Forms.Label();
			this.lblForeColor = new System.Windows.Forms.Label();
			this.pageNodeDebug = new DevExpress.XtraTab.XtraTabPage();
			this.rtbDebug = new System.Windows.Forms.RichTextBox();
			this.pageNodeScript = new DevExpress.XtraTab.XtraTabPage();
			this.scriptTextBox = new ZalriLio.Shared.Controls.SQL.LargeTextBox();
			this.btnClose = new DevExpress.XtraEditors.SimpleButton();
			((System.ComponentModel.ISupportInitialize)(this.tabs)).BeginInit();
			this.tabs.SuspendLayout();
			this.pageNodeGeneral.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picType)).BeginInit();
			this.pageNodeDebug.SuspendLayout();
			this.pageNodeScript.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabs
			// 
			this.tabs.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
			this.tabs.Location = new System.Drawing.Point(8, 8);
			this.tabs.Name = "tabs";
			this.tabs.SelectedTabPage = this.pageNodeGeneral;
			this.tabs.Size = new System.Drawing.Size(344, 416);
			this.tabs.TabIndex = 0;
			this.tabs.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.pageNodeGeneral,
            this.pageNodeDebug,
            this.pageNodeScript});
			// 
			// pageNodeGeneral
			// 
			this.pageNodeGeneral.Controls.Add(this.picType);
			this.pageNodeGeneral.Controls.Add(this.btnResetBackColor);
			this.pageNodeGeneral.Controls.Add(this.lblBackColorPreview);
			this.pageNodeGeneral.Controls.Add(this.lblTypeValue);
			this.pageNodeGeneral.Controls.Add(this.lblType);
			this.pageNodeGeneral.Controls.Add(this.lblName);
			this.pageNodeGeneral.Controls.Add(this.lblDBValue);
			this.pageNodeGeneral.Controls.Add(this.lblDB);
			this.pageNodeGeneral.Controls.Add(this.lblServer);
			this.pageNodeGeneral.Controls.Add(this.lblServerValue);
			this.pageNodeGeneral.Controls.Add(this.lblBackColor);
			this.pageNodeGeneral.Controls.Add(this.lblDBColorPreview);
			this.pageNodeGeneral.Controls.Add(this.lblNameValue);
			this.pageNodeGeneral.Controls.Add(this.btnResetForeColor);
			this.pageNodeGeneral.Controls.Add(this.lblForeColorPreview);
			this.pageNodeGeneral.Controls.Add(this.lblForeColor);
			this.pageNodeGeneral.Name = "pageNodeGeneral";
			this.pageNodeGeneral.Size = new System.Drawing.Size(335, 385);
			this.pageNodeGeneral.Text = "nodeGeneral";
			// 
			// picType
			// 
			this.picType.Image = ((System.Drawing.Image)(resourceManager.GetObject("picType.Image")));
			this.picType.Location = new System.Drawing.Point(111, 56);
			this.picType.Name = "picType";
			this.picType.Size = new System.Drawing.Size(16, 16);
			this.picType.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picType.TabIndex = 15;
			this.picType.TabStop = false;
			// 
			// btnResetBackColor
			// 
			this.btnResetBackColor.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
			this.btnResetBackColor.Location = new System.Drawing.Point(144, 128);
			this.btnResetBackColor.Name = "btnResetBackColor";
			this.btnResetBackColor.Size = new System.Drawing.Size(181, 23);
			this.btnResetBackColor.TabIndex = 11;
			this.btnResetBackColor.Text = "btnResetBackColor";
			this.btnResetBackColor.Click += new System.EventHandler(this.btnResetBackColor_Click);
			// 
			// lblBackColorPreview
			// 
			this.lblBackColorPreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblBackColorPreview.Location = new System.Drawing.Point(112, 128);
			this.lblBackColorPreview.Name = "lblBackColorPreview";
			this.lblBackColorPreview.Size = new System.Drawing.Size(24, 24);
			this.lblBackColorPreview.TabIndex = 10;
			this.lblBackColorPreview.Click += new System.EventHandler(this.lblBackColorPreview_Click);
			// 
			// lblTypeValue
			// 
			this.lblTypeValue.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
			this.lblTypeValue.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblTypeValue.Location = new System.Drawing.Point(130, 56);
			this.lblTypeValue.Name = "lblTypeValue";
			this.lblTypeValue.Size = new System.Drawing.Size(189, 16);
			this.lblTypeValue.TabIndex = 3;
			this.lblTypeValue.Text = "lblTypeValue";
			// 
			// lblType
			// 
			this.lblType.Location = new System.Drawing.Point(16, 56);
			this.lblType.Name = "lblType";
			this.lblType.Size = new System.Drawing.Size(88, 16);
			this.lblType.TabIndex = 2;
			this.lblType.Text = "lblType";
			this.lblType.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(16, 24);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(88, 16);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "lblName";
			this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblDBValue
			// 
			this.lblDBValue.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
			this.lblDBValue.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblDBValue.Location = new System.Drawing.Point(112, 80);
			this.lblDBValue.Name = "lblDBValue";
			this.lblDBValue.Size = new System.Drawing.Size(189, 16);
			this.lblDBValue.TabIndex = 5;
			this.lblDBValue.Text = "lblDBValue";
			// 
			// lblDB
			// 
			this.lblDB.Location = new System.Drawing.Point(16, 80);
			this.lblDB.Name = "lblDB";
			this.lblDB.Size = new System.Drawing.Size(88, 16);
			this.lblDB.TabIndex = 4;
			this.lblDB.Text = "lblDB";
			this.lblDB.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblServer
			// 
			this.lblServer.Location = new System.Drawing.Point(16, 104);
			this.lblServer.Name = "lblServer";
			this.lblServer.Size = new System.Drawing.Size(88, 16);
			this.lblServer.TabIndex = 6;
			this.lblServer.Text = "lblServer";
			this.lblServer.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblServerValue
			// 
			this.lblServerValue.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
			this.lblServerValue.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblServerValue.Location = new System.Drawing.Point(112, 104);
			this.lblServerValue.Name = "lblServerValue";
			this.lblServerValue.Size = new System.Drawing.Size(213, 16);
			this.lblServerValue.TabIndex = 7;
			this.lblServerValue.Text = "lblServerValue";
			// 
			// lblBackColor
			// 
			this.lblBackColor.Location = new System.Drawing.Point(16, 132);
			this.lblBackColor.Name = "lblBackColor";
			this.lblBackColor.Size = new System.Drawing.Size(88, 16);
			this.lblBackColor.TabIndex = 8;
			this.lblBackColor.Text = "lblBackColor";
			this.lblBackColor.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblDBColorPreview
			// 
			this.lblDBColorPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblDBColorPreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblDBColorPreview.Location = new System.Drawing.Point(309, 80);
			this.lblDBColorPreview.Name = "lblDBColorPreview";
			this.lblDBColorPreview.Size = new System.Drawing.Size(16, 16);
			this.lblDBColorPreview.TabIndex = 11;
			this.lblDBColorPreview.Click += new System.EventHandler(this.lblDBColorPreview_Click);
			// 
			// lblNameValue
			// 
			this.lblNameValue.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
			this.lblNameValue.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblNameValue.Location = new System.Drawing.Point(112, 24);
			this.lblNameValue.Name = "lblNameValue";
			this.lblNameValue.Size = new System.Drawing.Size(213, 16);
			this.lblNameValue.TabIndex = 4;
			this.lblNameValue.Text = "lblNameValue";
			// 
			// btnResetForeColor
			// 
			this.btnResetForeColor.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
			this.btnResetForeColor.Location = new System.Drawing.Point(144, 160);
			this.btnResetForeColor.Name = "btnResetForeColor";
			this.btnResetForeColor.Size = new System.Drawing.Size(181, 23);
			this.btnResetForeColor.TabIndex = 14;
			this.btnResetForeColor.Text = "btnResetForeColor";
			this.btnResetForeColor.Click += new System.EventHandler(this.btnResetForeColor_Click);
			// 
			// lblForeColorPreview
			// 
			this.lblForeColorPreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblForeColorPreview.Location = new System.Drawing.Point(112, 160);
			this.lblForeColorPreview.Name = "lblForeColorPreview";
			this.lblForeColorPreview.Size = new System.Drawing.Size(24, 24);
			this.lblForeColorPreview.TabIndex = 13;
			this.lblForeColorPreview.Click += new System.EventHandler(this.lblForeColorPreview_Click);
			// 
			// lblForeColor
			// 
			this.lblForeColor.Location = new System.Drawing.Point(16, 164);
			this.lblForeColor.Name = "lblForeColor";
			this.lblForeColor.Size = new System.Drawing.Size(88, 16);
			this.lblForeColor.TabIndex = 12;
			this.lblForeColor.Text = "lblForeColor";
			this.lblForeColor.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// pageNodeDebug
			// 
			this.pageNodeDebug.Controls.Add(this.rtbDebug);
			this.pageNodeDebug.Name = "pageNodeDebug";
			this.pageNodeDebug.Size = new System.Drawing.Size(335, 385);
			this.pageNodeDebug.Text = "nodeDebug";
			// 
			// rtbDebug
			// 
			this.rtbDebug.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
			this.rtbDebug.Location = new System.Drawing.Point(8, 8);
			this.rtbDebug.Name = "rtbDebug";
			this.rtbDebug.Size = new System.Drawing.Size(320, 376);
			this.rtbDebug.TabIndex = 0;
			this.rtbDebug.Text = "";
			// 
			// pageNodeScript
			// 
			this.pageNodeScript.Controls.Add(this.scriptTextBox);
			this.pageNodeScript.Name = "pageNodeScript";
			this.pageNodeScript.Size = new System.Drawing.Size(335, 385);
			this.pageNodeScript.Text = "nodeScript";
			// 
			// scriptTextBox
			// 
			this.scriptTextBox.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
			this.scriptTextBox.BackColor = System.Drawing.SystemColors.Window;
			this.scriptTextBox.ExecutionBlock = null;
			this.scriptTextBox.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.scriptTextBox.ForeColor = System.Drawing.SystemColors.WindowText;
			this.scriptTextBox.Location = new System.Drawing.Point(8, 8);
			this.scriptTextBox.Name = "scriptTextBox";
			this.scriptTextBox.Size = new System.Drawing.Size(320, 376);
			this.scriptTextBox.TabIndex = 0;
			this.scriptTextBox.TabWidth = 4;
			// 
			// btnClose
			// 
			this.btnClose.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnClose.Location = new System.Drawing.Point(262, 431);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(88, 24);
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "btnClose";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// NodePropertiesForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(362, 464);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.tabs);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.Icon = ((System.Drawing.Icon)(resourceManager.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(368, 472);
			this.Name = "NodePropertiesForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "NodePropertiesForm";
			this.Resize += new System.EventHandler(this.NodePropertiesForm_Resize);
			this.Move += new System.EventHandler(this.NodePropertiesForm_Move);
			((System.ComponentModel.ISupportInitialize)(this.tabs)).EndInit();
			this.tabs.ResumeLayout(false);
			this.pageNodeGeneral.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picType)).EndInit();
			this.pageNodeDebug.ResumeLayout(false);
			this.pageNodeScript.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
