/*
 * Defines the warnings and highlighting options page, whose controls are built in the designer.
 * The code here only keeps the four per-statement warning checkboxes enabled in step with the
 * master execution-warnings checkbox.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Help;
using ZalriLio.SqlPrompt.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages
{
    public partial class WarningsAndHighlightingPage : OptionsPageBase
    {
        public override string Title => "Warnings & highlighting";
        public override HelpContextId HelpId => HelpContextId.OptionsWarningsAndHighlights;

        public WarningsAndHighlightingPage(AllOptions options)
            : base(options)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unchecking the master box disables the four sub-option checkboxes but leaves their
        /// Checked values unchanged.
        /// </summary>
        private void ShowExecutionWarningsCheckboxCheckedChanged(object sender, EventArgs e)
        {
            _treatJoinAsWhereCheckbox.Enabled = _showExecutionWarningsCheckbox.Checked;
            _warnForCreateCheckbox.Enabled = _showExecutionWarningsCheckbox.Checked;
            _warnForTruncate.Enabled = _showExecutionWarningsCheckbox.Checked;
            _warnForDrop.Enabled = _showExecutionWarningsCheckbox.Checked;
        }
    }
}
