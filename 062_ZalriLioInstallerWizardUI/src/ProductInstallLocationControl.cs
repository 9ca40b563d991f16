/*
 * Shows one product's name above a folder picker and keeps the picker's text and the product's
 * InstallLocation in step in both directions. Edits in the picker are written straight into the
 * product and re-raised as this control's own TextChanged. Changes to the product, including ones
 * raised off the UI thread, are pushed back into the picker by Product_Changed. The subscription
 * to the product's Changed event starts in OnLoad and ends in Dispose, so the constructor calls
 * Product_Changed once by hand to fill the picker before the control loads.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

namespace ZalriLio.InstallerWizard.UI
{
	internal class ProductInstallLocationControl : UserControl
	{
		private readonly InstallerWizard m_Controller;
		private readonly Engine.Product m_Product;
		public Engine.Product Product
		{
			[DebuggerStepThrough]
			get { return m_Product; }
		}
		private System.ComponentModel.IContainer components;
		private FolderBrowseControl FolderBrowser;
		private System.Windows.Forms.Label ProductNameLabel;

		public ProductInstallLocationControl(InstallerWizard controller, Engine.Product product)
		{
			m_Controller = controller;
			m_Product = product;

			InitializeComponent();

			ProductNameLabel.Text = m_Product.Name;
			FolderBrowser.BrowserMessage = string.Format(Resources.BrowserMessage, m_Product.Name);
		    // The controller's limit replaces the designer's fixed MaxLength of 260, so this must
		    // run after InitializeComponent.
		    FolderBrowser.MaxLength = m_Controller.MaximumInstallPathLength;
			Product_Changed(this, EventArgs.Empty);
		}

		protected override void  OnLoad(EventArgs e)
		{
			m_Product.Changed += Product_Changed;
			base.OnLoad(e);
		}

		private void Product_Changed(object sender, EventArgs e)
		{
			// Invoke re-enters this handler on the UI thread and blocks until it finishes, so the
			// picker is only touched from the thread that owns it.
			if (InvokeRequired)
			{
				Invoke(new EventHandler(Product_Changed), new[] {sender, e});
				return;
			}
			FolderBrowser.Text = m_Product.InstallLocation;
		}

		public bool ReadOnly
		{
			[DebuggerStepThrough]
			get { return FolderBrowser.ReadOnly; }
			set
			{
				FolderBrowser.ReadOnly = value;
			}
		}

		private void FolderBrowser_TextChanged(object sender, EventArgs e)
		{
			m_Product.InstallLocation = FolderBrowser.Text;
			OnTextChanged(EventArgs.Empty);
		}

		public override string Text
		{
			get
			{
				return FolderBrowser.Text;
			}
			set
			{
				FolderBrowser.Text = value;
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			// When the control is narrower than its parent, the picker stops 6 pixels short of the
			// right edge; otherwise it fills the width. For example, with Width 778 and
			// FolderBrowser.Left 0 the picker is 772 or 778 wide.
			if (Parent != null && Width < Parent.Width)
			{
				FolderBrowser.Width = Width - FolderBrowser.Left - 6;
			}
			else
			{
				FolderBrowser.Width = Width - FolderBrowser.Left;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Detaching here stops the product from holding a reference to, and calling into,
				// a disposed control.
				m_Product.Changed -= Product_Changed;
			}
			if (disposing && components != null)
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
			this.ProductNameLabel = new System.Windows.Forms.Label();
			this.FolderBrowser = new ZalriLio.InstallerWizard.UI.FolderBrowseControl();
			this.SuspendLayout();
			// 
			// ProductNameLabel
			// 
			this.ProductNameLabel.AutoSize = true;
			this.ProductNameLabel.Location = new System.Drawing.Point(-3, 10);
			this.ProductNameLabel.Name = "ProductNameLabel";
			this.ProductNameLabel.Size = new System.Drawing.Size(181, 13);
			this.ProductNameLabel.TabIndex = 1;
			this.ProductNameLabel.Text = "This is where the product name goes";
			this.ProductNameLabel.UseMnemonic = false;
			// 
			// FolderBrowser
			// 
			this.FolderBrowser.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.FolderBrowser.BrowserMessage = null;
			this.FolderBrowser.Location = new System.Drawing.Point(0, 26);
			this.FolderBrowser.MaxLength = 260;
			this.FolderBrowser.Name = "FolderBrowser";
			this.FolderBrowser.ReadOnly = false;
			this.FolderBrowser.Size = new System.Drawing.Size(778, 23);
			this.FolderBrowser.TabIndex = 0;
			this.FolderBrowser.TextChanged += new System.EventHandler(this.FolderBrowser_TextChanged);
			// 
			// ProductInstallLocationControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.ProductNameLabel);
			this.Controls.Add(this.FolderBrowser);
			this.Name = "ProductInstallLocationControl";
			this.Size = new System.Drawing.Size(778, 54);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
