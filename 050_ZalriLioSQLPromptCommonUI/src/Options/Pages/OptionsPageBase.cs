using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Help;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages
{
    /// <summary>
    /// A page of the options form. It edits the form's staged options (_options) directly:
    /// PopulateUi copies them into the page's controls when the page loads, and the page's own
    /// handlers copy each change back, so there is nothing left for ApplyTo to copy.
    /// </summary>
    public abstract class OptionsPageBase : UserControl, IOptionsItem
    {
        protected readonly AllOptions _options;

        protected OptionsPageBase(AllOptions options)
        {
            _options = options;
        }

        public abstract string Title { get; }

        public virtual HelpContextId HelpId => HelpContextId.None;

        public Control Page => this;

        public IList<IOptionsItem> SubItems { get; } = new List<IOptionsItem>();

        public virtual bool HideBreadcrumb => false;

        public virtual string SampleSql => null;

        public virtual bool CanRestoreDefaults => false;

        /// <summary>
        /// Shows the staged options again, e.g. after they were imported or restored.
        /// </summary>
        public virtual void RefreshData()
        {
            PopulateUi();
        }

        public virtual void RestoreDefaults()
        {
        }

        public void ApplyTo(OptionsBase target)
        {
        }

        protected virtual void PopulateUi()
        {
        }

        /// <summary>
        /// Runs after PopulateUi, so it can set the controls' states from the loaded values.
        /// </summary>
        protected virtual void InitialiseControls()
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            PopulateUi();
            InitialiseControls();
        }
    }
}
