/*
 * Two wizard pages of the licensing form. One picks a serial number whose licences are to be
 * deactivated; the other takes a serial number for activating the engine's licence. Each page gets
 * its engine in the constructor and the hosting LicensingForm in StartPage. After that,
 * UpdateButtonAvailability relabels the form's cancel, accept and other buttons and enables or
 * hides them whenever the page's input changes. The form must therefore be stored by StartPage
 * before any input event that reaches UpdateButtonAvailability.
 */
namespace ZalriLio.Licensing.Client.UI.Pages
{
    using App.Resources;
    using ZalriLio.Licensing.Client.UI;
    using ZalriLio.Licensing.Client.UI.Controls;
    using ZalriLio.Licensing.Client.UI.Properties;
    using ZalriLio.Licensing.Client.WebService;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class ChooseProductsPage : UserControl, ILicensingPage
    {
        private LicensingForm m_LicensingForm;
        private readonly DeactivationEngineBase m_DeactivationEngine;
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private RichTextLabel m_TextAbove;
        private Label m_lblSerialNumber;
        private Label m_lblAssociatedProducts;
        private ListBox m_listSerialNumbers;
        private ListBox m_listProducts;
        /// <summary>
        /// Holds every licence of the selected serial number, sorted by name. ChosenLicences
        /// returns this same list, and its count decides whether accept is enabled.
        /// </summary>
        private readonly List<Licence> m_ChosenLicences = new List<Licence>();

        public ChooseProductsPage(DeactivationEngineBase deactivationEngine)
        {
            this.m_DeactivationEngine = deactivationEngine;
            this.InitializeComponent();
            this.m_TextAbove.RTFText = Html2Rtf.ConvertHtml2Rtf(Resources.Deactivate_Above);
        }

        /// <summary>
        /// Lists the distinct serial numbers of licences for which method_0 returns true.
        /// </summary>
        private void ChooseProductsPage_Load(object sender, EventArgs e)
        {
            List<string> list = new List<string>();
            foreach (Licence current in this.m_DeactivationEngine.Licences)
            {
                if (current.method_0() && !list.Contains(current.SerialNumber))
                {
                    list.Add(current.SerialNumber);
                }
            }
            // A single serial is also selected at once, which raises SelectedIndexChanged and
            // fills the product list. Several serials are sorted and left unselected.
            if (list.Count == 1)
            {
                this.m_listSerialNumbers.Items.Add(list[0]);
                this.m_listSerialNumbers.SelectedItem = list[0];
            }
            else if (list.Count > 0)
            {
                list.Sort();
                this.m_listSerialNumbers.Items.AddRange(list.ToArray());
            }
            else
            {
                // With no serials, the list is greyed and selection is switched off, so the accept
                // button can never become enabled.
                this.m_listSerialNumbers.BackColor = SystemColors.Control;
                this.m_listSerialNumbers.SelectionMode = SelectionMode.None;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.m_TextAbove = new RichTextLabel();
            this.m_lblSerialNumber = new Label();
            this.m_lblAssociatedProducts = new Label();
            this.m_listSerialNumbers = new ListBox();
            this.m_listProducts = new ListBox();
            this.tableLayoutPanel1.SuspendLayout();
            base.SuspendLayout();
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20f));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            this.tableLayoutPanel1.Controls.Add(this.m_TextAbove, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_lblSerialNumber, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.m_lblAssociatedProducts, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.m_listSerialNumbers, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.m_listProducts, 2, 2);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel1.Size = new Size(0x18a, 0xcd);
            this.tableLayoutPanel1.TabIndex = 0;
            this.m_TextAbove.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tableLayoutPanel1.SetColumnSpan(this.m_TextAbove, 3);
            this.m_TextAbove.Location = new Point(3, 3);
            this.m_TextAbove.Name = "m_TextAbove";
            this.m_TextAbove.RTFText = StringTable2.StringSegment120();
            this.m_TextAbove.Size = new Size(0x184, 14);
            this.m_TextAbove.TabIndex = 2;
            this.m_lblSerialNumber.AutoSize = true;
            this.m_lblSerialNumber.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.m_lblSerialNumber.Location = new Point(3, 30);
            this.m_lblSerialNumber.Margin = new Padding(3, 10, 3, 10);
            this.m_lblSerialNumber.Name = "m_lblSerialNumber";
            this.m_lblSerialNumber.Size = new Size(0x59, 13);
            this.m_lblSerialNumber.TabIndex = 5;
            this.m_lblSerialNumber.Text = "&Serial Number";
            this.m_lblAssociatedProducts.AutoSize = true;
            this.m_lblAssociatedProducts.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.m_lblAssociatedProducts.Location = new Point(210, 30);
            this.m_lblAssociatedProducts.Margin = new Padding(3, 10, 3, 10);
            this.m_lblAssociatedProducts.Name = "m_lblAssociatedProducts";
            this.m_lblAssociatedProducts.Size = new Size(0x7d, 13);
            this.m_lblAssociatedProducts.TabIndex = 6;
            this.m_lblAssociatedProducts.Text = "&Associated products";
            this.m_listSerialNumbers.BorderStyle = BorderStyle.FixedSingle;
            this.m_listSerialNumbers.Dock = DockStyle.Fill;
            this.m_listSerialNumbers.FormattingEnabled = true;
            this.m_listSerialNumbers.Location = new Point(3, 0x38);
            this.m_listSerialNumbers.Name = "m_listSerialNumbers";
            this.m_listSerialNumbers.Size = new Size(0xb5, 0x91);
            this.m_listSerialNumbers.TabIndex = 7;
            this.m_listSerialNumbers.SelectedIndexChanged += new EventHandler(this.m_listSerialNumbers_SelectedIndexChanged);
            this.m_listProducts.BackColor = SystemColors.Control;
            this.m_listProducts.BorderStyle = BorderStyle.FixedSingle;
            this.m_listProducts.Dock = DockStyle.Fill;
            this.m_listProducts.FormattingEnabled = true;
            this.m_listProducts.Location = new Point(210, 0x38);
            this.m_listProducts.Name = "m_listProducts";
            this.m_listProducts.SelectionMode = SelectionMode.None;
            this.m_listProducts.Size = new Size(0xb5, 0x91);
            this.m_listProducts.TabIndex = 8;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ChooseProductsPage";
            base.Size = new Size(0x18a, 0xcd);
            base.Load += new EventHandler(this.ChooseProductsPage_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Rebuilds the chosen licences and the product list from scratch on every selection,
        /// matching each licence's SerialNumber against the selected item.
        /// </summary>
        private void m_listSerialNumbers_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.m_ChosenLicences.Clear();
            this.m_listProducts.Items.Clear();
            foreach (Licence current in this.m_DeactivationEngine.Licences)
            {
                if (current.SerialNumber.Equals(this.m_listSerialNumbers.SelectedItem))
                {
                    this.m_ChosenLicences.Add(current);
                }
            }
            // Sorting comes first so the product names below appear in name order.
            this.m_ChosenLicences.Sort(LicenceSorting.NameSorter);
            foreach (Licence licence in this.m_ChosenLicences)
            {
                // Each method_15 value is shown once. Two licences of one serial with the same
                // value give one row but both stay in m_ChosenLicences.
                if (!this.m_listProducts.Items.Contains(licence.method_15()))
                {
                    this.m_listProducts.Items.Add(licence.method_15());
                }
            }
            this.UpdateButtonAvailability();
        }

        public void StartPage(LicensingForm licensingForm)
        {
            this.m_LicensingForm = licensingForm;
            ((Button)licensingForm.AcceptButton).Enabled = false;
            this.UpdateButtonAvailability();
        }

        /// <summary>
        /// The accept button's final state depends only on the chosen count. For example, zero
        /// chosen licences leave it disabled, whatever was set earlier in this method.
        /// </summary>
        private void UpdateButtonAvailability()
        {
            ((Button)this.m_LicensingForm.CancelButton).Text = StringTable2.TextAt12868Len12();
            Button button = (Button)this.m_LicensingForm.AcceptButton;
            button.Text = StringTable2.StringSegment167();
            button.Enabled = true;
            this.m_LicensingForm.OtherButton.Visible = false;
            ((Button)this.m_LicensingForm.AcceptButton).Enabled = this.m_ChosenLicences.Count > 0;
        }

        public IList<Licence> ChosenLicences
        {
            get
            {
                return this.m_ChosenLicences;
            }
        }

        public string Title
        {
            get
            {
                return Resources.Deactivate_Title;
            }
        }
    }



    /// <summary>
    /// Page where the user types a serial number for the activation engine's licence. Its title and
    /// lower text are formatted with that licence's method_6 value.
    /// </summary>
    public class EnterSerialNumberPage : UserControl, ILicensingPage
    {
        private readonly string m_Title;
        private LicensingForm m_ActivateForm;
        /// <summary>
        /// Set only through the write-only ShowManualActivation. It is read in
        /// UpdateButtonAvailability, so a change shows after the next text edit or StartPage.
        /// </summary>
        private bool m_ManualActivation;
        private readonly ActivationEngineBase m_ActivationEngine;
        private IContainer components;
        private RichTextLabel m_TextAbove;
        private Label label2;
        private TextBox m_txtSerialNumber;
        private RichTextLabel m_TextBelow;
        private PictureBox m_PictureCheck;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;

        public EnterSerialNumberPage(ActivationEngineBase activationEngine)
        {
            // Must run before the RTFText assignments below, which use labels it creates.
            this.InitializeComponent();
            this.m_ActivationEngine = activationEngine;
            this.m_Title = string.Format(Resources.EnterSerialNumber_Title, this.m_ActivationEngine.Licence.method_6());
            this.m_TextAbove.RTFText = Html2Rtf.ConvertHtml2Rtf(Resources.EnterSerialNumber_Above);
            this.m_TextBelow.RTFText = Html2Rtf.ConvertHtml2Rtf(string.Format(Resources.EnterSerialNumber_Below, this.m_ActivationEngine.Licence.method_6()));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_TextAbove = new RichTextLabel();
            this.label2 = new Label();
            this.m_txtSerialNumber = new TextBox();
            this.m_TextBelow = new RichTextLabel();
            this.m_PictureCheck = new PictureBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1 = new Panel();
            ((ISupportInitialize)this.m_PictureCheck).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            base.SuspendLayout();
            this.m_TextAbove.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_TextAbove.Location = new Point(3, 3);
            this.m_TextAbove.Name = "m_TextAbove";
            this.m_TextAbove.RTFText = StringTable2.StringSegment120();
            this.m_TextAbove.Size = new Size(383, 14);
            this.m_TextAbove.TabIndex = 1;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(3, 11);
            this.label2.Name = "label2";
            this.label2.Size = new Size(0x4a, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "&Serial Number";
            this.m_txtSerialNumber.Location = new Point(0x53, 8);
            this.m_txtSerialNumber.MaxLength = 40;
            this.m_txtSerialNumber.Name = "m_txtSerialNumber";
            this.m_txtSerialNumber.Size = new Size(0xa1, 20);
            this.m_txtSerialNumber.TabIndex = 3;
            this.m_txtSerialNumber.TextChanged += new EventHandler(this.m_txtSerialNumber_TextChanged);
            this.m_TextBelow.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_TextBelow.Location = new Point(3, 0x55);
            this.m_TextBelow.Name = "m_TextBelow";
            this.m_TextBelow.RTFText = StringTable2.StringSegment120();
            this.m_TextBelow.Size = new Size(383, 14);
            this.m_TextBelow.TabIndex = 4;
            this.m_PictureCheck.Image = Resources.check;
            this.m_PictureCheck.Location = new Point(250, 10);
            this.m_PictureCheck.Name = "m_PictureCheck";
            this.m_PictureCheck.Size = new Size(0x10, 0x10);
            this.m_PictureCheck.SizeMode = PictureBoxSizeMode.AutoSize;
            this.m_PictureCheck.TabIndex = 5;
            this.m_PictureCheck.TabStop = false;
            this.m_PictureCheck.Visible = false;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel1.Controls.Add(this.m_TextAbove, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_TextBelow, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel1.Size = new Size(0x185, 0xef);
            this.tableLayoutPanel1.TabIndex = 6;
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.m_PictureCheck);
            this.panel1.Controls.Add(this.m_txtSerialNumber);
            this.panel1.Location = new Point(0, 0x17);
            this.panel1.Margin = new Padding(0, 3, 3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(0x182, 0x38);
            this.panel1.TabIndex = 5;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.tableLayoutPanel1);
            this.Name = "EnterSerialNumberPage";
            base.Size = new Size(0x185, 0xef);
            ((ISupportInitialize)this.m_PictureCheck).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Every edit revalidates, so the tick and buttons follow the text as it is typed.
        /// </summary>
        private void m_txtSerialNumber_TextChanged(object sender, EventArgs e)
        {
            this.UpdateButtonAvailability();
        }

        public void StartPage(LicensingForm licensingForm)
        {
            this.m_ActivateForm = licensingForm;
            // SerialNumber should be set only after this call, since setting different text raises
            // TextChanged, which uses the form stored here.
            this.UpdateButtonAvailability();
        }

        private void UpdateButtonAvailability()
        {
            ((Button)this.m_ActivateForm.CancelButton).Text = StringTable2.TextAt12868Len12();
            Button button = (Button)this.m_ActivateForm.AcceptButton;
            button.Text = StringTable2.StringSegment159();
            // The result of method_7 for the licence and the trimmed serial drives the tick
            // picture, the accept button and, in manual mode, the other button.
            bool flag = this.m_ActivationEngine.LicenceEngine.method_7(this.m_ActivationEngine.Licence, this.SerialNumber);
            this.m_PictureCheck.Visible = flag;
            button.Enabled = flag;
            if (this.m_ManualActivation)
            {
                this.m_ActivateForm.OtherButton.Text = StringTable2.StringSegment154();
                this.m_ActivateForm.OtherButton.Enabled = flag;
                this.m_ActivateForm.OtherButton.Visible = true;
            }
            else
            {
                this.m_ActivateForm.OtherButton.Visible = false;
            }
        }

        public string SerialNumber
        {
            get
            {
                // Surrounding whitespace is ignored, so "  ABC " is checked as "ABC". MaxLength 40
                // still counts those spaces.
                return this.m_txtSerialNumber.Text.Trim();
            }
            set
            {
                this.m_txtSerialNumber.Text = value;
            }
        }

        public string Title
        {
            get
            {
                return this.m_Title;
            }
        }

        public bool ShowManualActivation
        {
            set
            {
                this.m_ManualActivation = value;
            }
        }
    }
}
