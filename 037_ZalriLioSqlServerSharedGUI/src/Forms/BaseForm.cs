/*
 * Sets up a honeycomb dialog by running the designer layout first, then taking the window icon and
 * the product image from the application configuration resolved through the object factory.
 */
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Honeycomb.Winforms;
using ZalriLio.SqlServer.SharedGUI.Services;

namespace ZalriLio.SqlServer.SharedGUI.Forms
{
    /// <summary>
    /// Base WinForms form for honeycomb dialogs, taking its icons from the application configuration.
    /// </summary>
    public class BaseForm : HoneycombDialog
    {
        private System.ComponentModel.IContainer components;

        #region Constructor

        protected BaseForm()
        {
            InitializeComponent();

            // InitializeComponent has already set Icon from the form's own resources, so reading
            // the configuration afterwards lets the configured icon replace it; swapping these
            // steps would leave the resource icon in place.
            var config = ObjectFactory.Get<IApplicationConfiguration>();

            Icon = config.Icon;
            ProductImage = config.DialogueIcon;
        }

        #endregion

        #region Component designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseForm));
            SuspendLayout();
            // 
            // BaseForm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(329, 346);
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            Name = "BaseForm";
            Text = "BaseForm";
            ResumeLayout(false);

        }
        #endregion
    }
}
