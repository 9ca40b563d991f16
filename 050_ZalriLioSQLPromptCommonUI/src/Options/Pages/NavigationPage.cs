/*
 * Defines the "Navigation" options page: a single checkbox, tagged "UI.UseCamelHumps", for
 * CamelCase keyboard shortcut behavior, with an interactive help icon beside it.
 */
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Controls.InteractiveHelp;
using ZalriLio.SQLPrompt.CommonUI.Help;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages
{
    public class NavigationPage : OptionsPageBase
    {
        public override string Title => "Navigation";

        public override HelpContextId HelpId => HelpContextId.OptionsNavigation;

        public NavigationPage(AllOptions options)
            : base(options)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Releases the designer's component container only on explicit disposal, before the base
        /// class disposes the page.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The checkbox starts at x=15 and is 297 wide, so it ends at 312; the 16-pixel help anchor
        /// at x=317 sits 5 pixels to its right.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Text = "NavigationPage";
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.Name = "NavigationPage";
            this.ResumeLayout(false);
            this.interactiveHelpAnchor1 = new InteractiveHelpAnchor();
            this._camelHumpsEnabled = new System.Windows.Forms.CheckBox();
            this.ResumeLayout(false);
            this.PerformLayout();
            this.Controls.Add(this._camelHumpsEnabled);
            this.Controls.Add(this.interactiveHelpAnchor1);
            this._camelHumpsEnabled.AutoSize = true;
            this._camelHumpsEnabled.Location = new System.Drawing.Point(15, 15);
            this._camelHumpsEnabled.Name = "_camelHumpsEnabled";
            this._camelHumpsEnabled.Size = new System.Drawing.Size(297, 17);
            this._camelHumpsEnabled.TabIndex = 14;
            this._camelHumpsEnabled.Tag = "UI.UseCamelHumps";
            this._camelHumpsEnabled.Text = "Change keyboard shortcut behavior for CamelCase words";
            this._camelHumpsEnabled.UseVisualStyleBackColor = true;
            this.interactiveHelpAnchor1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.interactiveHelpAnchor1.FileName = "SPT_IH_CamelCase";
            this.interactiveHelpAnchor1.HelpFormSize = new System.Drawing.Size(0, 0);
            this.interactiveHelpAnchor1.Location = new System.Drawing.Point(317, 15);
            this.interactiveHelpAnchor1.MaximumSize = new System.Drawing.Size(16, 16);
            this.interactiveHelpAnchor1.MinimumSize = new System.Drawing.Size(16, 16);
            this.interactiveHelpAnchor1.Name = "interactiveHelpAnchor1";
            this.interactiveHelpAnchor1.ResourceName = "SPT_IH_CamelCase";
            this.interactiveHelpAnchor1.Size = new System.Drawing.Size(16, 16);
            this.interactiveHelpAnchor1.TabIndex = 16;
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox _camelHumpsEnabled;
        private InteractiveHelpAnchor interactiveHelpAnchor1;
    }
}
