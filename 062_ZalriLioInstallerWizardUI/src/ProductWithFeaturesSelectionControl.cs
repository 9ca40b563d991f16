/*
 * Shows one installer product as a row with a logo, a name link, a description, a three-state
 * install checkbox, one checkbox per feature, a message label and an optional prerequisites help
 * anchor. The constructor copies the Product's state into these controls and builds the feature
 * checkboxes. The checkbox handlers write the user's choices back through WantToInstall and
 * SetFeatureShouldBeInstalled. They share m_DoingCheckboxUpdate so that changes made in code do
 * not cascade into further handler work. UpdateRadioButtons refreshes the content and, once a
 * ColumnLayout is set, lines controls up with its columns; it reruns on load, on resize, on
 * Product.Changed and on ColumnLayout.Changed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Text;
using ZalriLio.InstallerWizard.Engine;
using System.Drawing;

namespace ZalriLio.InstallerWizard.UI
{
    internal class ProductWithFeaturesSelectionControl : UserControlEx
    {
        /// <summary>
        /// Set while code is changing checkboxes itself. For example,
        /// InstallCheckBox_CheckedChanged ticks every feature box, and without this flag each box
        /// would run FeatureCheckBox_CheckedChanged and recompute the master state partway through
        /// the loop.
        /// </summary>
        private bool m_DoingCheckboxUpdate;
        private Product m_Product;
        private ColumnLayout m_ColumnLayout;
        /// <summary>
        /// Filled in CreateFeatureCheckboxes and read by the handlers using the sender. The loops
        /// over FeaturesTable.Controls rely on every control there being a CheckBox that has a key
        /// in this map.
        /// </summary>
        private readonly IDictionary<CheckBox, string> m_CheckboxToFeatureMapper = new Dictionary<CheckBox, string>();

        public ProductWithFeaturesSelectionControl(Product product)
        {
            m_Product = product;
            InitializeComponent();
            InstallRadioButton.Visible = DontInstallRadioButton.Visible = false;
            // ColumnLayout is still null at this point, so only the content is refreshed and the
            // positioning branch is skipped.
            UpdateRadioButtons();
            InstallRadioButton.Checked = Product.WantToInstall;
            DontInstallRadioButton.Checked = !Product.WantToInstall;
            InstallCheckBox.Enabled = Product.CanInstall;
            // If this changes Checked, InstallCheckBox_CheckedChanged runs, but FeaturesTable is
            // still empty, so no feature selection is overwritten. Creating the feature boxes
            // before this line would make them all follow WantToInstall.
            InstallCheckBox.Checked = Product.WantToInstall;
            CreateFeatureCheckboxes();
        }

        /// <summary>
        /// Each feature gets its own table row. Checked is set before the handler is attached, so
        /// building the boxes raises no feature events. The guard stops
        /// InstallCheckBox_CheckStateChanged from turning the Indeterminate state set below into
        /// Unchecked. With no features, allChecked stays true and the master box is left unchanged.
        /// </summary>
        private void CreateFeatureCheckboxes()
        {
            int rowCounter = 0;
            bool allChecked = true;
            m_DoingCheckboxUpdate = true;
            foreach (KeyValuePair<string, string> feature in m_Product.FeaturesAndDescriptions)
            {
                bool isChecked = Product.ShouldInstallFeature(feature.Key);
                CheckBox checkbox = new CheckBox { AutoSize = false, Padding = new Padding(0), Dock = DockStyle.Fill, Text = string.Format("- {0}", feature.Value), Height = 18, CheckAlign = ContentAlignment.MiddleRight, Checked = isChecked, Enabled = Product.CanInstall, Margin = new Padding(3, 0, 3, 0), AutoEllipsis = true };
                m_CheckboxToFeatureMapper.Add(checkbox, feature.Key);
                if (!isChecked)
                {
                    allChecked = false;
                }
                checkbox.CheckedChanged += new EventHandler(FeatureCheckBox_CheckedChanged);

                FeaturesTable.Controls.Add(checkbox, 0, rowCounter);
                // The designer creates two row styles, so rows 0 and 1 reuse them and a new style
                // is added from row 2 onward.
                if (FeaturesTable.RowStyles.Count <= rowCounter)
                    FeaturesTable.RowStyles.Add(new RowStyle());
                FeaturesTable.RowStyles[rowCounter].SizeType = SizeType.AutoSize;
                rowCounter++;
            }

            // This is Indeterminate whether some or all features are unchecked; this method does
            // not set Unchecked.
            if (!allChecked)
            {
                InstallCheckBox.CheckState = CheckState.Indeterminate;
            }

            m_DoingCheckboxUpdate = false;
            // Each box is 18 px high with zero vertical margin, so for example 3 features give a
            // table 54 px high.
            FeaturesTable.Height = FeaturesTable.Controls.Count * 18;
        }

        protected override void OnLoad(EventArgs e)
        {
            // Unsubscribed again in Dispose.
            Product.Changed += new EventHandler(Product_Changed);
            UpdateRadioButtons();
            base.OnLoad(e);
        }

        void Product_Changed(object sender, EventArgs e)
        {
            UpdateRadioButtons();
        }

        /// <summary>
        /// The ampersand must be replaced first, or the entities added by the later replacements
        /// would be escaped again. For example, "A&lt;B" becomes "A&amp;lt;B".
        /// </summary>
        private static string HtmlEncode(string str)
        {
            return str.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }

        /// <summary>
        /// Refreshes the whole row: texts, icon, prerequisites HTML, messages and, when a
        /// ColumnLayout is set, the position of every control.
        /// </summary>
        protected void UpdateRadioButtons()
        {
            NameLabel.Text = Product.Name;
            NameLabel.Visible = false;
            ProductLinkLabel.Text = Product.Name;

            // When there is no web link, the link area has zero length, so no part of the name is
            // clickable.
            if (!string.IsNullOrEmpty(Product.ProjectItem.WebLink))
                ProductLinkLabel.LinkArea = new LinkArea(0, Product.Name.Length);
            else
                ProductLinkLabel.LinkArea = new LinkArea(0, 0);

            ToolTipsEx.AttachToControl(ProductLinkLabel, Product.ProjectItem.WebLink);
            DescriptionLabel.Text = Product.Description;
            pictureBox1.Image = Product.ProjectItem.ProgramIcon.ToBitmap();
            tableLayoutPanel1.Height = ProductLinkLabel.Height + DescriptionLabel.Height;
            tableLayoutPanel1.Top = 9;

            // The HTML is built only when the prerequisites column is shown (or there is no layout
            // yet), the product has additional component messages and it can be installed. Each
            // piece of text is HTML-encoded before it is placed in the resource templates.
            if ((ColumnLayout == null || ColumnLayout.PrerequisitesVisible) && Product.AdditionalComponentsMessages.Count > 0 && Product.CanInstall)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.PrerequisitesHtmlStart, HtmlEncode(m_Product.Name));
                foreach (Message message in Product.AdditionalComponentsMessages)
                {
                    sb.AppendFormat(Resources.PrerequisitesHtmlLine, HtmlEncode(message.Text));
                }
                sb.Append(Resources.PrerequisitesHtmlEnd);
                InfoAnchor.Html = sb.ToString();
            }
            else
            {
                InfoAnchor.Visible = false;
            }

            pictureBox1.Enabled = Product.CanInstall;
            // The tick marks a product that cannot be installed because it is already installed.
            pictureBox1.ShowTick = !Product.CanInstall && Product.IsAlreadyInstalled;
            pictureBox1.Top = tableLayoutPanel1.Top - 3;
            pictureBox1.Width = 40;

            TickPictureBox.Image = Resources.Tick16;
            TickPictureBox.Visible = false;
            MessageLabel.Text = GetMessagesString();

            if (ColumnLayout != null)
            {
                // Leaves a gap before the install column as wide as the gap between the install
                // and message columns. For example, Install=350, Message=380 and Left=43 give
                // 350-30-43=277.
                tableLayoutPanel1.Width = ColumnLayout.Install - (ColumnLayout.Message - ColumnLayout.Install) - tableLayoutPanel1.Left;
                InstallRadioButton.Left = ColumnLayout.Install - InstallRadioButton.Width / 2;
                DontInstallRadioButton.Left = ColumnLayout.DontInstall - DontInstallRadioButton.Width / 2;
                // Centres the checkbox vertically against the name and description block.
                InstallCheckBox.Top = tableLayoutPanel1.Top + (tableLayoutPanel1.Height - InstallCheckBox.Height) / 2;
                InstallCheckBox.Left = ColumnLayout.Install - InstallCheckBox.Width / 2;
                InfoAnchor.Location = new Point(ColumnLayout.Prerequisites - InfoAnchor.Width / 2, pictureBox1.Top);
                
                if (TickPictureBox.Visible)
                {
                    TickPictureBox.Left = ColumnLayout.Message;
                    TickPictureBox.Top = (Height - TickPictureBox.Height) / 2;
                    MessageLabel.Left = TickPictureBox.Right + 4;
                }
                else
                {
                    MessageLabel.Left = ColumnLayout.Message;
                }
                
                if (ColumnLayout.PrerequisitesVisible)
                {
                    // The message stops 12 px before the help anchor, or 12 px before the
                    // control's right edge when there is no prerequisites column.
                    MessageLabel.Width = InfoAnchor.Left - 12 - MessageLabel.Left;
                }
                else
                {
                    MessageLabel.Width = Width - 12 - MessageLabel.Left;
                }

                FeaturesTable.Top = tableLayoutPanel1.Top + tableLayoutPanel1.Height + 5;
                FeaturesTable.Left = tableLayoutPanel1.Left + 7;
                // The table ends 2 px past the master checkbox. Because the feature boxes fill the
                // cell with their check on the right, their checks line up under the master
                // checkbox.
                FeaturesTable.Width = (InstallCheckBox.Left - FeaturesTable.Left) + InstallCheckBox.Width + 2;
            }
        }
        
        /// <summary>
        /// Adds an uninstall notice when the product is installed, features are marked for removal
        /// and a selection has been made. The name in it is the last feature, in order, that is
        /// installed but now unselected. The bullet prefix depends on Product.Messages alone, so
        /// one product message plus the notice gives two lines with no bullets.
        /// </summary>
        private string GetMessagesString()
        {
            var messages = new List<Message>(Product.Messages);
            if (Product.InstalledConfiguration.IsInstalled && Product.AreFeaturesToBeUninstalled && Product.HaveFeaturesBeenSelected)
            {
                string name = null;
                foreach (var featureAndDescription in Product.FeaturesAndDescriptions)
                {
                    if ((!Product.ShouldInstallFeature(featureAndDescription.Key) && Product.InstalledConfiguration.InstalledFeatures[featureAndDescription.Key]))
                    {
                        name = featureAndDescription.Value;
                    }
                }
                messages.Add(new Message(string.Format(Resources.UncheckedFeaturesWillBeUninstalled, name), MessageType.Notification));
            }

            string prefix = (Product.Messages.Count > 1) ? Resources.BulletPoint : string.Empty;

            var sb = new StringBuilder();
            foreach (Message m in messages)
            {
                if (sb.Length > 0)
                {
                    sb.AppendLine();
                }
                sb.Append(prefix);
                sb.Append(m.Text);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Each radio button writes only when it becomes checked, so the button being cleared in
        /// the pair does not overwrite the value.
        /// </summary>
        private void InstallRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (InstallRadioButton.Checked)
            {
                Product.WantToInstall = true;
            }
        }

        private void DontInstallRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (DontInstallRadioButton.Checked)
            {
                Product.WantToInstall = false;
            }

        }

        private void ProductLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (!string.IsNullOrEmpty(Product.ProjectItem.WebLink))
                using (Process.Start(Product.ProjectItem.WebLink)) { };
        }

        /// <summary>
        /// WantToInstall is written even during guarded updates. WinForms counts Indeterminate as
        /// Checked, so a partial feature selection leaves WantToInstall true. Only a change made by
        /// the user pushes the state to every feature and refreshes the message.
        /// </summary>
        private void InstallCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            Product.WantToInstall = InstallCheckBox.Checked;

            if (!m_DoingCheckboxUpdate)
            {
                m_DoingCheckboxUpdate = true;
                foreach (CheckBox checkbox in FeaturesTable.Controls)
                {
                    checkbox.Checked = Product.WantToInstall;
                    string featureId = m_CheckboxToFeatureMapper[checkbox];
                    Product.SetFeatureShouldBeInstalled(featureId, checkbox.Checked);
                }
                MessageLabel.Text = GetMessagesString();
                m_DoingCheckboxUpdate = false;
            }
        }

        /// <summary>
        /// A three-state box clicked by the user moves from Checked to Indeterminate. This turns
        /// that step into Unchecked, and the change to Unchecked then raises CheckedChanged, which
        /// clears every feature. So the user can only toggle on and off, while Indeterminate comes
        /// only from code under the guard.
        /// </summary>
        private void InstallCheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            if (!m_DoingCheckboxUpdate && InstallCheckBox.CheckState == CheckState.Indeterminate)
            {
                InstallCheckBox.CheckState = CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Records the feature and then derives the master state from all boxes. For example, with
        /// 2 of 3 checked it becomes Indeterminate, and with none checked it becomes Unchecked,
        /// which sets WantToInstall to false through InstallCheckBox_CheckedChanged without
        /// touching the features again.
        /// </summary>
        private void FeatureCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_DoingCheckboxUpdate)
            {
                m_DoingCheckboxUpdate = true;

                CheckBox checkbox = (CheckBox)sender;
                string featureId = m_CheckboxToFeatureMapper[checkbox];
                Product.SetFeatureShouldBeInstalled(featureId, checkbox.Checked);

                // update all checkbox
                bool atLeastOneChecked = false;
                bool allChecked = true;
                foreach (CheckBox cb in FeaturesTable.Controls)
                {
                    if (cb.Checked)
                    {
                        atLeastOneChecked = true;
                    }
                    else
                    {
                        allChecked = false;
                    }
                }

                if (allChecked)
                {
                    InstallCheckBox.CheckState = CheckState.Checked;
                }
                else if (atLeastOneChecked)
                {
                    InstallCheckBox.CheckState = CheckState.Indeterminate;
                }
                else
                {
                    InstallCheckBox.CheckState = CheckState.Unchecked;
                }

                MessageLabel.Text = GetMessagesString();
                m_DoingCheckboxUpdate = false;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Widths such as the message label's depend on Width, so layout must rerun after a
            // resize.
            UpdateRadioButtons();
        }

        public Product Product
        {
            get { return m_Product; }
            set { m_Product = value; }
        }

        /// <summary>
        /// Moves the Changed subscription from the old layout to the new one, so only the current
        /// layout triggers refreshes, and then lays the row out again.
        /// </summary>
        public ColumnLayout ColumnLayout
        {
            get { return m_ColumnLayout; }
            set
            {
                if (m_ColumnLayout != null)
                {
                    m_ColumnLayout.Changed -= ColumnLayout_Changed;
                }
                m_ColumnLayout = value;
                if (m_ColumnLayout != null)
                {
                    m_ColumnLayout.Changed += ColumnLayout_Changed;
                }
                UpdateRadioButtons();
            }
        }

        private void ColumnLayout_Changed(object sender, EventArgs e)
        {
            UpdateRadioButtons();
        } 
        #region Windows.Forms.Designer code
		protected override void Dispose(bool disposing)
		{
			if (disposing && Product != null)
			{
				// Removing a new delegate for the same method and instance matches and removes the
				// one added in OnLoad.
				Product.Changed -= new EventHandler(Product_Changed);
			}
			if (disposing && components != null) 
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components;

		#region Component Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.NameLabel = new System.Windows.Forms.Label();
            this.DescriptionLabel = new System.Windows.Forms.Label();
            this.InstallRadioButton = new System.Windows.Forms.RadioButton();
            this.DontInstallRadioButton = new System.Windows.Forms.RadioButton();
            this.ProductLinkLabel = new System.Windows.Forms.LinkLabel();
            this.ToolTips = new System.Windows.Forms.ToolTip(this.components);
            this.InstallCheckBox = new CheckBoxEx();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.MessageLabel = new LabelEx();
            this.InfoAnchor = new ZalriLio.InstallerWizard.UI.InteractiveHelp.InteractiveHelpAnchor();
            this.horizontalLineControl1 = new HorizontalLineControl();
            this.pictureBox1 = new LogoControl();
            this.TickPictureBox = new System.Windows.Forms.PictureBox();
            this.FeaturesTable = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TickPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // NameLabel
            // 
            this.NameLabel.AutoSize = true;
            this.NameLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.NameLabel.Location = new System.Drawing.Point(41, 4);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new System.Drawing.Size(41, 13);
            this.NameLabel.TabIndex = 92;
            this.NameLabel.Text = "label1";
            this.NameLabel.UseMnemonic = false;
            // 
            // DescriptionLabel
            // 
            this.DescriptionLabel.AutoEllipsis = true;
            this.DescriptionLabel.AutoSize = false;
            this.DescriptionLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.DescriptionLabel.Location = new System.Drawing.Point(3, 13);
            this.DescriptionLabel.Name = "DescriptionLabel";
            this.DescriptionLabel.Size = new System.Drawing.Size(194, 13);
            this.DescriptionLabel.TabIndex = 33;
            this.DescriptionLabel.Text = "label1";
            this.DescriptionLabel.UseMnemonic = false;
            // 
            // InstallRadioButton
            // 
            this.InstallRadioButton.AutoSize = true;
            this.InstallRadioButton.Location = new System.Drawing.Point(208, 8);
            this.InstallRadioButton.Name = "InstallRadioButton";
            this.InstallRadioButton.Size = new System.Drawing.Size(14, 13);
            this.InstallRadioButton.TabIndex = 34;
            this.InstallRadioButton.UseVisualStyleBackColor = true;
            this.InstallRadioButton.CheckedChanged += new System.EventHandler(this.InstallRadioButton_CheckedChanged);
            // 
            // DontInstallRadioButton
            // 
            this.DontInstallRadioButton.AutoSize = true;
            this.DontInstallRadioButton.Location = new System.Drawing.Point(254, 8);
            this.DontInstallRadioButton.Name = "DontInstallRadioButton";
            this.DontInstallRadioButton.Size = new System.Drawing.Size(14, 13);
            this.DontInstallRadioButton.TabIndex = 14;
            this.DontInstallRadioButton.UseVisualStyleBackColor = true;
            this.DontInstallRadioButton.CheckedChanged += new System.EventHandler(this.DontInstallRadioButton_CheckedChanged);
            // 
            // ProductLinkLabel
            // 
            this.ProductLinkLabel.AutoEllipsis = true;
            this.ProductLinkLabel.AutoSize = true;
            this.ProductLinkLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ProductLinkLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.ProductLinkLabel.LinkColor = System.Drawing.Color.Blue;
            this.ProductLinkLabel.Location = new System.Drawing.Point(4, 0);
            this.ProductLinkLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ProductLinkLabel.Name = "ProductLinkLabel";
            this.ProductLinkLabel.Size = new System.Drawing.Size(192, 13);
            this.ProductLinkLabel.TabIndex = 2;
            this.ProductLinkLabel.TabStop = true;
            this.ProductLinkLabel.Text = "linkLabel1";
            this.ProductLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ProductLinkLabel.UseMnemonic = false;
            this.ProductLinkLabel.VisitedLinkColor = System.Drawing.Color.Purple;
            this.ProductLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ProductLinkLabel_LinkClicked);
            // 
            // InstallCheckBox
            // 
            this.InstallCheckBox.AutoSize = true;
            this.InstallCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.InstallCheckBox.Location = new System.Drawing.Point(347, 13);
            this.InstallCheckBox.Name = "InstallCheckBox";
            this.InstallCheckBox.Size = new System.Drawing.Size(16, 16);
            this.InstallCheckBox.TabIndex = 3;
            this.InstallCheckBox.ThreeState = true;
            this.InstallCheckBox.UseVisualStyleBackColor = true;
            this.InstallCheckBox.CheckedChanged += new System.EventHandler(this.InstallCheckBox_CheckedChanged);
            this.InstallCheckBox.CheckStateChanged += new System.EventHandler(this.InstallCheckBox_CheckStateChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.ProductLinkLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.DescriptionLabel, 0, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(43, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(200, 40);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // MessageLabel
            // 
            this.MessageLabel.AutoEllipsis = true;
            this.MessageLabel.Location = new System.Drawing.Point(378, 1);
            this.MessageLabel.Name = "MessageLabel";
            this.MessageLabel.Size = new System.Drawing.Size(190, 44);
            this.MessageLabel.TabIndex = 4;
            this.MessageLabel.Text = "label1";
            this.MessageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.MessageLabel.UseMnemonic = false;
            // 
            // InfoAnchor
            // 
            this.InfoAnchor.HelpFormSize = new System.Drawing.Size(300, 116);
            this.InfoAnchor.Html = "<html><head><title>Here we go!</title></head><body>This is a really good product &" +
                "ndash; go ahead and install it!</body></html>";
            this.InfoAnchor.Location = new System.Drawing.Point(590, 10);
            this.InfoAnchor.MaximumSize = new System.Drawing.Size(32, 32);
            this.InfoAnchor.MinimumSize = new System.Drawing.Size(32, 32);
            this.InfoAnchor.MouseOverControl = false;
            this.InfoAnchor.Name = "InfoAnchor";
            this.InfoAnchor.Size = new System.Drawing.Size(32, 32);
            this.InfoAnchor.TabIndex = 5;
            // 
            // horizontalLineControl1
            // 
            this.horizontalLineControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.horizontalLineControl1.Draw3D = false;
            this.horizontalLineControl1.Location = new System.Drawing.Point(0, 0);
            this.horizontalLineControl1.Name = "horizontalLineControl1";
            this.horizontalLineControl1.Size = new System.Drawing.Size(654, 2);
            this.horizontalLineControl1.TabIndex = 6;
            this.horizontalLineControl1.TabStop = false;
            this.horizontalLineControl1.Text = "horizontalLineControl1";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Attributes = null;
            this.pictureBox1.Border = false;
            this.pictureBox1.Image = null;
            this.pictureBox1.Location = new System.Drawing.Point(4, 6);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.ShowTick = false;
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // TickPictureBox
            // 
            this.TickPictureBox.Location = new System.Drawing.Point(453, 13);
            this.TickPictureBox.Name = "TickPictureBox";
            this.TickPictureBox.Size = new System.Drawing.Size(16, 16);
            this.TickPictureBox.TabIndex = 12;
            this.TickPictureBox.TabStop = false;
            // 
            // FeaturesTable
            // 
            this.FeaturesTable.ColumnCount = 1;
            this.FeaturesTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.FeaturesTable.Location = new System.Drawing.Point(68, 28);
            this.FeaturesTable.Name = "FeaturesTable";
            this.FeaturesTable.RowCount = 1;
            this.FeaturesTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.FeaturesTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.FeaturesTable.Size = new System.Drawing.Size(304, 57);
            this.FeaturesTable.TabIndex = 93;
            // 
            // ProductWithFeaturesSelectionControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.FeaturesTable);
            this.Controls.Add(this.horizontalLineControl1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.TickPictureBox);
            this.Controls.Add(this.MessageLabel);
            this.Controls.Add(this.InfoAnchor);
            this.Controls.Add(this.InstallCheckBox);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.DontInstallRadioButton);
            this.Controls.Add(this.InstallRadioButton);
            this.Controls.Add(this.NameLabel);
            this.Name = "ProductWithFeaturesSelectionControl";
            this.Size = new System.Drawing.Size(654, 88);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TickPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
        #region Control fields
        
        private Label NameLabel;
        private Label DescriptionLabel;
        private RadioButton InstallRadioButton;
        private RadioButton DontInstallRadioButton;
        private LogoControl pictureBox1;
        private LinkLabel ProductLinkLabel;
        private ToolTip ToolTips;
        private HorizontalLineControl horizontalLineControl1;
        private CheckBoxEx InstallCheckBox;
        private ZalriLio.InstallerWizard.UI.InteractiveHelp.InteractiveHelpAnchor InfoAnchor;
        private TableLayoutPanel tableLayoutPanel1;
        private LabelEx MessageLabel;
        private PictureBox TickPictureBox;
        private TableLayoutPanel FeaturesTable;
        #endregion
		#endregion
    }
}
