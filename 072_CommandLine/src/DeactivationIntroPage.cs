/*
 * Lets the user pick one serial number whose pending features are to be deactivated. Initialize
 * asks the wizard's pendingItemsLoader for serial numbers and their features, and lists only those
 * with at least one feature. Picking one fills the product list and reports through the wizard's
 * status callback whether a serial number is selected. When Next is pressed, DeactivationPage
 * calls FillSelection to copy the chosen serial number and its features into its own dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ZalriLio.Licensing.Client;

internal class DeactivationIntroPage : WizardPage
{
	/// <summary>
	/// Chain of status callbacks, seeded with the wizard's statusCallback. Each call passes the
	/// Next button and whether a serial number is selected.
	/// </summary>
	private ProgressCallback m_evtIntroPageClosePage;

	private readonly LicensingWizardForm.WizardParameters m_wizardParameters;

	private IContainer components;

	private TableLayoutPanel m_tlp3;

	private Label m_lblDescription;

	private SplitContainer m_splc2;

	private RichTextOnChanges m_rtlSerialNo;

	private RichTextOnChanges m_rtlProductsDeactivated;

	private SplitContainer m_splc;

	private ListBox m_lbSerNum;

	private ListBox m_lbProd;

	[MethodImpl(MethodImplOptions.Synchronized)]
	protected void AddActionHandler(ProgressCallback handler)
	{
		this.m_evtIntroPageClosePage = (ProgressCallback)Delegate.Combine(this.m_evtIntroPageClosePage, handler);
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	protected void RemoveActionHandler(ProgressCallback handler)
	{
		this.m_evtIntroPageClosePage = (ProgressCallback)Delegate.Remove(this.m_evtIntroPageClosePage, handler);
	}

	internal DeactivationIntroPage(LicensingWizardForm.WizardParameters wizfrmparampacket, Image imgIcon) : base(wizfrmparampacket, imgIcon)
	{
		this.InitializeComponent();
		this.m_wizardParameters = wizfrmparampacket;
		// This must be hooked before Initialize runs, because Initialize may call the selection
		// handler, which invokes this chain.
		this.m_evtIntroPageClosePage += this.m_wizardParameters.statusCallback;
		base.VisibleChanged += this.VisibleChangedEventHandler;
		this.Initialize();
		this.m_lblDescription.Text = this.m_wizardParameters.placeholders.NormalizeProdNameToWindowsLicensingWizard(ClientResources.DeactivationIntro());
		base.GetTitleLabel().Text = this.m_wizardParameters.placeholders.NormalizeProdNameToWindowsLicensingWizard(ClientResources.DeactivateTheseProducts());
		// Subscribed after Initialize, so the preselection made there does not raise the event;
		// Initialize calls the handler directly instead.
		this.m_lbSerNum.SelectedIndexChanged += this.m_lbSerNum_SelectedIndexChanged;
		this.m_wizardParameters.placeholders.GetMarkUp(ClientResources.DeactivationIntro2(), ref this.m_rtlSerialNo);
		this.m_wizardParameters.placeholders.GetMarkUp(ClientResources.DeactivationIntro3(), ref this.m_rtlProductsDeactivated);
	}

	private void m_lbSerNum_SelectedIndexChanged(object sender, EventArgs e)
	{
		DeactivationIntroPage.SerialNumberItem arProduct = this.m_lbSerNum.SelectedItem as DeactivationIntroPage.SerialNumberItem;
		if (arProduct != null)
		{
			this.m_lbProd.Items.Clear();
			foreach (Licence.LicenceFeature current in arProduct.Products)
			{
				this.m_lbProd.Items.Add(current.ToString());
			}
		}
		this.m_evtIntroPageClosePage(PageButtonSet.ButtonId.Next, this.m_lbSerNum.SelectedItem != null, true);
	}

	private void VisibleChangedEventHandler(object sender, EventArgs e)
	{
		if (base.Visible)
		{
			this.m_evtIntroPageClosePage(PageButtonSet.ButtonId.Next, this.m_lbSerNum.SelectedItem != null, true);
			// Aligns the serial-number heading over the right-hand list. With the design values, 3
			// + 266 (splitter) + 0 (Panel2 left margin) + 7 (Panel2 left padding) gives 276.
			this.m_rtlSerialNo.Left = 3 + this.m_splc.SplitterDistance + this.m_splc.Panel2.Margin.Left + this.m_splc.Panel2.Padding.Left;
		}
	}

	/// <summary>
	/// Clears the caller's dictionary, then adds at most one entry: the selected serial number
	/// mapped to the same feature list object held by the list item.
	/// </summary>
	internal void FillSelection(Dictionary<string, IList<Licence.LicenceFeature>> adsArLic)
	{
		adsArLic.Clear();
		if (this.m_lbSerNum.SelectedItem != null)
		{
			DeactivationIntroPage.SerialNumberItem arProduct = this.m_lbSerNum.SelectedItem as DeactivationIntroPage.SerialNumberItem;
			if (arProduct != null)
			{
				adsArLic.Add(arProduct.SerialNumber, arProduct.Products);
			}
		}
	}

	private void Initialize()
	{
		string serialNumber = this.m_wizardParameters.licence.GetSelectedSerialNumber();
		if (serialNumber == "")
		{
			serialNumber = null;
		}
		IDictionary<string, IList<Licence.LicenceFeature>> dictionary;
		// The loader returns its result through the out parameter; a null result leaves both lists
		// empty.
		this.m_wizardParameters.pendingItemsLoader.Invoke(serialNumber, out dictionary, this.m_wizardParameters.context);
		if (dictionary != null)
		{
			foreach (string current in dictionary.Keys)
			{
				IList<Licence.LicenceFeature> list;
				// Serial numbers with an empty feature list are not offered.
				if (dictionary.TryGetValue(current, out list) && list.Count > 0)
				{
					this.m_lbSerNum.Items.Add(new DeactivationIntroPage.SerialNumberItem(current, list));
				}
			}
			// A single candidate is preselected and its products are shown. With none or several,
			// nothing is selected, and the status callback gets false for Next when the page
			// becomes visible.
			if (this.m_lbSerNum.Items.Count == 1)
			{
				this.m_lbSerNum.SelectedIndex = 0;
				this.m_lbSerNum_SelectedIndexChanged(this.m_lbSerNum, new EventArgs());
			}
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Designer layout: the description label sits above a split with the serial-number list on the
	/// left and the product list on the right, and the product list allows no selection.
	/// </summary>
	private void InitializeComponent()
	{
		this.m_tlp3 = new TableLayoutPanel();
		this.m_lblDescription = new Label();
		this.m_splc2 = new SplitContainer();
		this.m_rtlSerialNo = new RichTextOnChanges();
		this.m_rtlProductsDeactivated = new RichTextOnChanges();
		this.m_splc = new SplitContainer();
		this.m_lbSerNum = new ListBox();
		this.m_lbProd = new ListBox();
		this.m_tlp3.SuspendLayout();
		this.m_splc2.Panel1.SuspendLayout();
		this.m_splc2.Panel2.SuspendLayout();
		this.m_splc2.SuspendLayout();
		this.m_splc.Panel1.SuspendLayout();
		this.m_splc.Panel2.SuspendLayout();
		this.m_splc.SuspendLayout();
		this.SuspendLayout();
		this.m_tlp3.ColumnCount = 1;
		this.m_tlp3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
		this.m_tlp3.Controls.Add(this.m_lblDescription, 0, 1);
		this.m_tlp3.Controls.Add(this.m_splc2, 0, 2);
		this.m_tlp3.Dock = DockStyle.Fill;
		this.m_tlp3.Location = new Point(0, 60);
		this.m_tlp3.Name = "m_tlp3";
		this.m_tlp3.RowCount = 4;
		this.m_tlp3.RowStyles.Add(new RowStyle());
		this.m_tlp3.RowStyles.Add(new RowStyle());
		this.m_tlp3.RowStyles.Add(new RowStyle(SizeType.Percent, 86.4F));
		this.m_tlp3.RowStyles.Add(new RowStyle(SizeType.Percent, 13.6F));
		this.m_tlp3.Size = new Size(606, 412);
		this.m_tlp3.TabIndex = 2;
		this.m_lblDescription.AccessibleRole = AccessibleRole.None;
		this.m_lblDescription.Dock = DockStyle.Fill;
		this.m_lblDescription.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.m_lblDescription.Location = new Point(0, 0);
		this.m_lblDescription.Margin = new Padding(0);
		this.m_lblDescription.Name = "m_lblDescription";
		this.m_lblDescription.Padding = new Padding(0, 0, 0, 10);
		this.m_lblDescription.Size = new Size(606, 30);
		this.m_lblDescription.TabIndex = 24;
		this.m_lblDescription.Text = "D: All the products associated with the selected serial number will be deactivated.";
		this.m_splc2.Dock = DockStyle.Fill;
		this.m_splc2.IsSplitterFixed = true;
		this.m_splc2.Location = new Point(3, 33);
		this.m_splc2.Margin = new Padding(3, 3, 70, 3);
		this.m_splc2.Name = "m_splc2";
		this.m_splc2.Orientation = Orientation.Horizontal;
		this.m_splc2.Panel1.Controls.Add(this.m_rtlSerialNo);
		this.m_splc2.Panel1.Controls.Add(this.m_rtlProductsDeactivated);
		this.m_splc2.Panel2.Controls.Add(this.m_splc);
		this.m_splc2.Size = new Size(533, 324);
		this.m_splc2.SplitterDistance = 59;
		this.m_splc2.TabIndex = 25;
		this.m_rtlSerialNo.AutoSize = true;
		this.m_rtlSerialNo.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
		this.m_rtlSerialNo.Location = new Point(274, 0);
		this.m_rtlSerialNo.Name = "m_rtlProductsDeactivated";
		this.m_rtlSerialNo.SetTextWithRTFCodes("{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang2057{\\fonttbl{\\f0\\fnil\\fcharset0 Tahoma;}}\r\n\\viewkind4\\uc1\\pard\\f0\\fs17 Associated Products.\\par\r\n}\r\n");
		this.m_rtlSerialNo.Size = new Size(256, 57);
		this.m_rtlSerialNo.TabIndex = 1;
		this.m_rtlProductsDeactivated.AutoSize = true;
		this.m_rtlProductsDeactivated.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
		this.m_rtlProductsDeactivated.Location = new Point(0, 0);
		this.m_rtlProductsDeactivated.Name = "m_rtlSerialNo";
		this.m_rtlProductsDeactivated.SetTextWithRTFCodes("{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang2057{\\fonttbl{\\f0\\fnil\\fcharset0 Tahoma;}}\r\n\\viewkind4\\uc1\\pard\\f0\\fs17 D: Serial No.\\par\r\n}\r\n");
		this.m_rtlProductsDeactivated.Size = new Size(259, 56);
		this.m_rtlProductsDeactivated.TabIndex = 0;
		this.m_splc.Dock = DockStyle.Fill;
		this.m_splc.IsSplitterFixed = true;
		this.m_splc.Location = new Point(0, 0);
		this.m_splc.Margin = new Padding(0, 3, 80, 20);
		this.m_splc.Name = "m_splc";
		this.m_splc.Panel1.Controls.Add(this.m_lbSerNum);
		this.m_splc.Panel1.Margin = new Padding(0, 0, 15, 0);
		this.m_splc.Panel1.Padding = new Padding(0, 0, 7, 0);
		this.m_splc.Panel1.RightToLeft = RightToLeft.No;
		this.m_splc.Panel1MinSize = 50;
		this.m_splc.Panel2.Controls.Add(this.m_lbProd);
		this.m_splc.Panel2.Margin = new Padding(0, 0, 15, 0);
		this.m_splc.Panel2.Padding = new Padding(7, 0, 0, 0);
		this.m_splc.Panel2.RightToLeft = RightToLeft.No;
		this.m_splc.Panel2MinSize = 50;
		this.m_splc.Size = new Size(533, 261);
		this.m_splc.SplitterDistance = 266;
		this.m_splc.TabIndex = 26;
		this.m_lbSerNum.BorderStyle = BorderStyle.FixedSingle;
		this.m_lbSerNum.Dock = DockStyle.Fill;
		this.m_lbSerNum.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.m_lbSerNum.FormattingEnabled = true;
		this.m_lbSerNum.Location = new Point(0, 0);
		this.m_lbSerNum.Margin = new Padding(3, 3, 20, 3);
		this.m_lbSerNum.Name = "m_lbSerNum";
		this.m_lbSerNum.Size = new Size(259, 249);
		this.m_lbSerNum.TabIndex = 0;
		this.m_lbProd.BackColor = SystemColors.Control;
		this.m_lbProd.BorderStyle = BorderStyle.FixedSingle;
		this.m_lbProd.Dock = DockStyle.Fill;
		this.m_lbProd.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.m_lbProd.FormattingEnabled = true;
		this.m_lbProd.Location = new Point(7, 0);
		this.m_lbProd.Margin = new Padding(20, 3, 3, 3);
		this.m_lbProd.Name = "m_lbProd";
		this.m_lbProd.SelectionMode = SelectionMode.None;
		this.m_lbProd.Size = new Size(256, 249);
		this.m_lbProd.TabIndex = 0;
		base.AutoScaleDimensions = new SizeF(6F, 13F);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.Controls.Add(this.m_tlp3);
		base.Name = "DeactivationPageIntro";
		base.Controls.SetChildIndex(this.m_tlp3, 0);
		this.m_tlp3.ResumeLayout(false);
		this.m_splc2.Panel1.ResumeLayout(false);
		this.m_splc2.Panel1.PerformLayout();
		this.m_splc2.Panel2.ResumeLayout(false);
		this.m_splc2.ResumeLayout(false);
		this.m_splc.Panel1.ResumeLayout(false);
		this.m_splc.Panel2.ResumeLayout(false);
		this.m_splc.ResumeLayout(false);
		this.ResumeLayout(false);
	}

	/// <summary>
	/// List entry pairing a serial number with its features. ToString returns the serial number,
	/// which is what the ListBox displays.
	/// </summary>
	internal class SerialNumberItem
	{
		private readonly string m_strSerialNumber;

		private readonly IList<Licence.LicenceFeature> m_lstProducts;

		internal SerialNumberItem(string strSerialNumber, IList<Licence.LicenceFeature> lstProducts)
		{
			this.m_strSerialNumber = strSerialNumber;
			this.m_lstProducts = lstProducts;
		}

		internal IList<Licence.LicenceFeature> Products
		{
			get
			{
				return this.m_lstProducts;
			}
		}

		internal string SerialNumber
		{
			get
			{
				return this.m_strSerialNumber;
			}
		}

		public override string ToString()
		{
			return this.m_strSerialNumber;
		}
	}
}
