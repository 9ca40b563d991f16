/*
 * Lets the user pick a dedicated or shared development model with two radio buttons. Initialize
 * seeds the choice from the UI options' preferred model, and GetDevelopmentModel writes the
 * current choice back as the new preference, so Initialize must be called first.
 * SetDevelopmentModel lets the owner force one model, lock the buttons or hide the whole control.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations
{
    [SuppressMessage("ReSharper", "LocalizableElement")]
    internal sealed class DevelopmentModelSelectionControl : UserControl
    {
        private IUIOptions m_UiOptions;
        private System.ComponentModel.IContainer components;
        private Label m_DevelopmentModelHeader;
        private InteractiveHelpAnchor m_InteractiveHelpAnchor;
        private RadioButton m_DedicatedModelRadioButton;
        private RadioButton m_SharedModelRadioButton;
        private Label m_DedicatedModelExplanation;
        private Label m_SharedModelExplanation;

        /// <summary>
        /// Resource strings replace the designer's placeholder texts, and the help anchor is tied
        /// to the header label.
        /// </summary>
        public DevelopmentModelSelectionControl()
        {
            InitializeComponent();
            m_InteractiveHelpAnchor.AssociatedControl = m_DevelopmentModelHeader;

            m_DevelopmentModelHeader.Text = UiStrings.DevelopmentModelSelectionControlHeader;
            m_DedicatedModelRadioButton.Text = UiStrings.DevelopmentModelSelectionControlDedicated;
            m_DedicatedModelExplanation.Text = UiStrings.DevelopmentModelSelectionControlDedicatedExplanation;
            m_SharedModelRadioButton.Text = UiStrings.DevelopmentModelSelectionControlShared;
            m_SharedModelExplanation.Text = UiStrings.DevelopmentModelSelectionControlSharedExplanation;
        }

        public void Initialize(IUIOptions uiOptions)
        {
            m_UiOptions = uiOptions;

            // Any preference other than Shared selects Dedicated.
            if (uiOptions.PreferredDevelopmentModel == UiDevelopmentModel.Shared)
            {
                m_SharedModelRadioButton.Checked = true;
            }
            else
            {
                m_DedicatedModelRadioButton.Checked = true;
            }
        }

        internal DevelopmentModel GetDevelopmentModel()
        {
            // Returns the checked model and also saves it as the preferred model; Dedicated is
            // returned whenever Shared is not checked.
            if (m_SharedModelRadioButton.Checked)
            {
                m_UiOptions.PreferredDevelopmentModel = UiDevelopmentModel.Shared;
                return DevelopmentModel.Shared;
            }
            m_UiOptions.PreferredDevelopmentModel = UiDevelopmentModel.Dedicated;
            return DevelopmentModel.Dedicated;
        }

        internal void SetDevelopmentModel(AllowedDevelopmentModel allowedDevelopmentModel)
        {
            // For example, SharedOnly checks Shared and disables both buttons, while
            // SharedAndDedicated keeps the user's current check and enables both. A value of 0
            // hides the control, but whichever button is checked still decides what
            // GetDevelopmentModel returns.
            if (allowedDevelopmentModel == AllowedDevelopmentModel.SharedOnly)
                m_SharedModelRadioButton.Checked = true;
            if (allowedDevelopmentModel == AllowedDevelopmentModel.DedicatedOnly)
                m_DedicatedModelRadioButton.Checked = true;

            m_DedicatedModelRadioButton.Enabled = allowedDevelopmentModel == AllowedDevelopmentModel.SharedAndDedicated;
            m_SharedModelRadioButton.Enabled = allowedDevelopmentModel == AllowedDevelopmentModel.SharedAndDedicated;
            Visible = allowedDevelopmentModel != 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a header with a 16-pixel help icon beside it, then each radio button
        /// with a gray explanation below it, with images loaded from the resources.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(DevelopmentModelSelectionControl));
            this.m_DevelopmentModelHeader = new System.Windows.Forms.Label();
            this.m_DedicatedModelRadioButton = new System.Windows.Forms.RadioButton();
            this.m_SharedModelRadioButton = new System.Windows.Forms.RadioButton();
            this.m_InteractiveHelpAnchor = new ZalriLio.SQLSourceControl.CommonUI.Controls.InteractiveHelpAnchor();
            this.m_DedicatedModelExplanation = new System.Windows.Forms.Label();
            this.m_SharedModelExplanation = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_DevelopmentModelHeader
            // 
            this.m_DevelopmentModelHeader.AutoSize = true;
            this.m_DevelopmentModelHeader.Location = new System.Drawing.Point(4, 4);
            this.m_DevelopmentModelHeader.Name = "m_DevelopmentModelHeader";
            this.m_DevelopmentModelHeader.Size = new System.Drawing.Size(102, 13);
            this.m_DevelopmentModelHeader.TabIndex = 0;
            this.m_DevelopmentModelHeader.Text = "Development Model";
            // 
            // m_DedicatedModelRadioButton
            // 
            this.m_DedicatedModelRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_DedicatedModelRadioButton.Image = ((System.Drawing.Image)(resources.GetObject("m_DedicatedModelRadioButton.Image")));
            this.m_DedicatedModelRadioButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_DedicatedModelRadioButton.Location = new System.Drawing.Point(19, 32);
            this.m_DedicatedModelRadioButton.Name = "m_DedicatedModelRadioButton";
            this.m_DedicatedModelRadioButton.Size = new System.Drawing.Size(570, 30);
            this.m_DedicatedModelRadioButton.TabIndex = 3;
            this.m_DedicatedModelRadioButton.TabStop = true;
            this.m_DedicatedModelRadioButton.Text = "Dedicated database";
            this.m_DedicatedModelRadioButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_DedicatedModelRadioButton.UseVisualStyleBackColor = true;
            // 
            // m_SharedModelRadioButton
            // 
            this.m_SharedModelRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SharedModelRadioButton.Image = ((System.Drawing.Image)(resources.GetObject("m_SharedModelRadioButton.Image")));
            this.m_SharedModelRadioButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_SharedModelRadioButton.Location = new System.Drawing.Point(19, 77);
            this.m_SharedModelRadioButton.Name = "m_SharedModelRadioButton";
            this.m_SharedModelRadioButton.Size = new System.Drawing.Size(567, 30);
            this.m_SharedModelRadioButton.TabIndex = 4;
            this.m_SharedModelRadioButton.TabStop = true;
            this.m_SharedModelRadioButton.Text = "Shared database";
            this.m_SharedModelRadioButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_SharedModelRadioButton.UseVisualStyleBackColor = true;
            // 
            // m_InteractiveHelpAnchor
            // 
            this.m_InteractiveHelpAnchor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_InteractiveHelpAnchor.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_InteractiveHelpAnchor.Location = new System.Drawing.Point(105, 2);
            this.m_InteractiveHelpAnchor.MaximumSize = new System.Drawing.Size(16, 16);
            this.m_InteractiveHelpAnchor.MinimumSize = new System.Drawing.Size(16, 16);
            this.m_InteractiveHelpAnchor.Name = "m_InteractiveHelpAnchor";
            this.m_InteractiveHelpAnchor.ResourceName = "SOC_IH_SharedModel";
            this.m_InteractiveHelpAnchor.Size = new System.Drawing.Size(16, 16);
            this.m_InteractiveHelpAnchor.TabIndex = 8;
            this.m_InteractiveHelpAnchor.TabStop = false;
            // 
            // m_DedicatedModelExplanation
            // 
            this.m_DedicatedModelExplanation.AutoSize = true;
            this.m_DedicatedModelExplanation.ForeColor = System.Drawing.SystemColors.GrayText;
            this.m_DedicatedModelExplanation.Location = new System.Drawing.Point(59, 54);
            this.m_DedicatedModelExplanation.Name = "m_DedicatedModelExplanation";
            this.m_DedicatedModelExplanation.Size = new System.Drawing.Size(289, 13);
            this.m_DedicatedModelExplanation.TabIndex = 6;
            this.m_DedicatedModelExplanation.Text = "Each developer will work on their own copy of the database";
            // 
            // m_SharedModelExplanation
            // 
            this.m_SharedModelExplanation.AutoSize = true;
            this.m_SharedModelExplanation.ForeColor = System.Drawing.SystemColors.GrayText;
            this.m_SharedModelExplanation.Location = new System.Drawing.Point(59, 99);
            this.m_SharedModelExplanation.Name = "m_SharedModelExplanation";
            this.m_SharedModelExplanation.Size = new System.Drawing.Size(252, 13);
            this.m_SharedModelExplanation.TabIndex = 7;
            this.m_SharedModelExplanation.Text = "All developers will work on a single shared database";
            // 
            // DevelopmentModelSelectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.m_SharedModelExplanation);
            this.Controls.Add(this.m_DedicatedModelExplanation);
            this.Controls.Add(this.m_InteractiveHelpAnchor);
            this.Controls.Add(this.m_SharedModelRadioButton);
            this.Controls.Add(this.m_DedicatedModelRadioButton);
            this.Controls.Add(this.m_DevelopmentModelHeader);
            this.Name = "DevelopmentModelSelectionControl";
            this.Size = new System.Drawing.Size(589, 128);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
