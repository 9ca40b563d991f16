/*
 * Shows the engine's bracket and closing-character settings as checkboxes and writes each change
 * back into the _options object held by the base page. InitializeComponent runs in the
 * constructor, so the controls exist before PopulateUi or UpdateOptionsFromUi touch them.
 * PopulateUi copies the eight engine values into the checkboxes and then wires every checkbox to
 * UpdateOptionsFromUi. After that, any toggle copies all eight checkbox states back into
 * _options.Engine. Each checkbox's Tag holds the path of the option it maps to.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Controls;
using ZalriLio.SQLPrompt.CommonUI.Help;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages
{
    // 087 declares a LineDivider in the global namespace, which would hide this one.
    using LineDivider = ZalriLio.SQLPrompt.CommonUI.Controls.LineDivider;

    public class AutoCompleteSpecialCharactersPage : OptionsPageBase
    {
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private CheckBox encloseIdentifiersWithinSquareBrackets;
        private TableLayoutPanel tableLayoutPanel3;
        private Label label1;
        private FlowLayoutPanel flowLayoutPanel1;
        private LineDivider lineDivider2;
        private LineDivider lineDivider1;
        private CheckBox autoInsertParentheses;
        private CheckBox removeDuplicateClosingCharacters;
        private CheckBox autoInsertClosingSingleQuote;
        private CheckBox autoInsertClosingDoubleQuote;
        private CheckBox autoTerminateMultilineComments;
        private CheckBox autoInsertClosingParanthesis;
        private CheckBox autoInsertClosingSquareBrace;

        public AutoCompleteSpecialCharactersPage(AllOptions options) : base(options)
        {
            InitializeComponent();
        }

        protected override void PopulateUi()
        {
            var engineOptions = _options.Engine;

            // Handlers are detached first so that setting Checked below does not fire
            // UpdateOptionsFromUi part-way through loading. Without this, the first assignment
            // would write the other seven checkboxes' stale states over the engine options before
            // they were read.
            encloseIdentifiersWithinSquareBrackets.CheckedChanged -= UpdateOptionsFromUi;
            autoInsertParentheses.CheckedChanged -= UpdateOptionsFromUi;
            removeDuplicateClosingCharacters.CheckedChanged -= UpdateOptionsFromUi;
            autoInsertClosingSingleQuote.CheckedChanged -= UpdateOptionsFromUi;
            autoInsertClosingDoubleQuote.CheckedChanged -= UpdateOptionsFromUi;
            autoTerminateMultilineComments.CheckedChanged -= UpdateOptionsFromUi;
            autoInsertClosingParanthesis.CheckedChanged -= UpdateOptionsFromUi;
            autoInsertClosingSquareBrace.CheckedChanged -= UpdateOptionsFromUi;

            // Copies each engine option into its checkbox. The order does not matter, because no
            // handler is attached at this point.
            encloseIdentifiersWithinSquareBrackets.Checked = engineOptions.EncloseIdentifiersInSquareBrackets;
            autoInsertParentheses.Checked = engineOptions.AutoInsertParenthesesForBuiltInFunctionsAndTypes;
            removeDuplicateClosingCharacters.Checked = engineOptions.OvertypeClosingChars;
            autoInsertClosingSingleQuote.Checked = engineOptions.AutoInsertClosingSingleQuote;
            autoInsertClosingDoubleQuote.Checked = engineOptions.AutoInsertClosingDoubleQuote;
            autoTerminateMultilineComments.Checked = engineOptions.AutoTerminateMultilineComments;
            autoInsertClosingParanthesis.Checked = engineOptions.AutoInsertClosingParenthesis;
            autoInsertClosingSquareBrace.Checked = engineOptions.AutoInsertClosingSquareBrace;

            // Handlers are attached again only after loading, so later changes write back. Calling
            // PopulateUi again stays balanced, because each -= above removes the single
            // subscription added here.
            encloseIdentifiersWithinSquareBrackets.CheckedChanged += UpdateOptionsFromUi;
            autoInsertParentheses.CheckedChanged += UpdateOptionsFromUi;
            removeDuplicateClosingCharacters.CheckedChanged += UpdateOptionsFromUi;
            autoInsertClosingSingleQuote.CheckedChanged += UpdateOptionsFromUi;
            autoInsertClosingDoubleQuote.CheckedChanged += UpdateOptionsFromUi;
            autoTerminateMultilineComments.CheckedChanged += UpdateOptionsFromUi;
            autoInsertClosingParanthesis.CheckedChanged += UpdateOptionsFromUi;
            autoInsertClosingSquareBrace.CheckedChanged += UpdateOptionsFromUi;
        }

        /// <summary>
        /// One handler is shared by all eight checkboxes. It ignores sender and rewrites every
        /// option from the current checkbox states, so toggling one checkbox also reasserts the
        /// other seven.
        /// </summary>
        private void UpdateOptionsFromUi(object sender, EventArgs e)
        {
            _options.Engine.EncloseIdentifiersInSquareBrackets = encloseIdentifiersWithinSquareBrackets.Checked;
            _options.Engine.AutoInsertParenthesesForBuiltInFunctionsAndTypes = autoInsertParentheses.Checked;
            // The "Remove duplicate closing characters" checkbox drives OvertypeClosingChars, as
            // its Tag also records.
            _options.Engine.OvertypeClosingChars = removeDuplicateClosingCharacters.Checked;
            _options.Engine.AutoInsertClosingSingleQuote = autoInsertClosingSingleQuote.Checked;
            _options.Engine.AutoInsertClosingDoubleQuote = autoInsertClosingDoubleQuote.Checked;
            _options.Engine.AutoTerminateMultilineComments = autoTerminateMultilineComments.Checked;
            _options.Engine.AutoInsertClosingParenthesis = autoInsertClosingParanthesis.Checked;
            _options.Engine.AutoInsertClosingSquareBrace = autoInsertClosingSquareBrace.Checked;
        }

        public override string Title => "Special characters";

        public override HelpContextId HelpId => HelpContextId.OptionsSpecialCharacters;

        /// <summary>
        /// Disposes the designer container only when called from Dispose(), not from a finalizer,
        /// then lets the base class release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds two titled LineDivider groups stacked in a one-column table. Layout is suspended
        /// until every control is configured. An '&amp;' in a checkbox's text makes the following
        /// letter its Alt access key.
        /// </summary>
        private void InitializeComponent()
        {
            tableLayoutPanel1 = new TableLayoutPanel();
            lineDivider1 = new LineDivider();
            tableLayoutPanel2 = new TableLayoutPanel();
            encloseIdentifiersWithinSquareBrackets = new CheckBox();
            autoInsertParentheses = new CheckBox();
            lineDivider2 = new LineDivider();
            tableLayoutPanel3 = new TableLayoutPanel();
            label1 = new Label();
            removeDuplicateClosingCharacters = new CheckBox();
            flowLayoutPanel1 = new FlowLayoutPanel();
            autoInsertClosingSingleQuote = new CheckBox();
            autoInsertClosingDoubleQuote = new CheckBox();
            autoTerminateMultilineComments = new CheckBox();
            autoInsertClosingParanthesis = new CheckBox();
            autoInsertClosingSquareBrace = new CheckBox();
            tableLayoutPanel1.SuspendLayout();
            lineDivider1.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            lineDivider2.SuspendLayout();
            tableLayoutPanel3.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            SuspendLayout();
            //
            // tableLayoutPanel1
            //
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(lineDivider1, 0, 0);
            tableLayoutPanel1.Controls.Add(lineDivider2, 0, 1);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.Size = new Size(688, 519);
            tableLayoutPanel1.TabIndex = 0;
            //
            // lineDivider1
            //
            lineDivider1.AutoSize = true;
            lineDivider1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            lineDivider1.Controls.Add(tableLayoutPanel2);
            lineDivider1.Dock = DockStyle.Top;
            lineDivider1.HelpFileName = null;
            lineDivider1.LineColor = SystemColors.ControlDark;
            lineDivider1.LineText = "Brackets";
            lineDivider1.Location = new Point(0, 0);
            lineDivider1.Margin = new Padding(0);
            lineDivider1.Name = "lineDivider1";
            lineDivider1.Padding = new Padding(14, 6, 0, 6);
            lineDivider1.PostImage = null;
            lineDivider1.Size = new Size(688, 78);
            lineDivider1.TabIndex = 0;
            lineDivider1.TabStop = false;
            lineDivider1.Text = "Brackets";
            lineDivider1.TextColor = Color.Black;
            lineDivider1.Vertical = false;
            //
            // tableLayoutPanel2
            //
            tableLayoutPanel2.AutoSize = true;
            tableLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel2.ColumnCount = 1;
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel2.Controls.Add(encloseIdentifiersWithinSquareBrackets, 0, 0);
            tableLayoutPanel2.Controls.Add(autoInsertParentheses, 0, 1);
            tableLayoutPanel2.Dock = DockStyle.Top;
            tableLayoutPanel2.Location = new Point(14, 22);
            tableLayoutPanel2.Margin = new Padding(0);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 2;
            tableLayoutPanel2.RowStyles.Add(new RowStyle());
            tableLayoutPanel2.RowStyles.Add(new RowStyle());
            tableLayoutPanel2.Size = new Size(674, 50);
            tableLayoutPanel2.TabIndex = 0;
            //
            // encloseIdentifiersWithinSquareBrackets
            //
            encloseIdentifiersWithinSquareBrackets.AutoSize = true;
            encloseIdentifiersWithinSquareBrackets.Location = new Point(3, 3);
            encloseIdentifiersWithinSquareBrackets.Name = "encloseIdentifiersWithinSquareBrackets";
            encloseIdentifiersWithinSquareBrackets.Size = new Size(256, 19);
            encloseIdentifiersWithinSquareBrackets.TabIndex = 0;
            encloseIdentifiersWithinSquareBrackets.Tag = "Engine.EncloseIdentifiersInSquareBrackets";
            encloseIdentifiersWithinSquareBrackets.Text = "&Enclose identifiers within square brackets [ ]";
            encloseIdentifiersWithinSquareBrackets.UseVisualStyleBackColor = true;
            //
            // autoInsertParentheses
            //
            autoInsertParentheses.AutoSize = true;
            autoInsertParentheses.Location = new Point(3, 28);
            autoInsertParentheses.Name = "autoInsertParentheses";
            autoInsertParentheses.Size = new Size(332, 19);
            autoInsertParentheses.TabIndex = 1;
            autoInsertParentheses.Tag = "Engine.AutoInsertParenthesesForBuiltInFunctionsAndTypes";
            autoInsertParentheses.Text = "&Add parentheses ( ) when inserting a function or data type";
            autoInsertParentheses.UseVisualStyleBackColor = true;
            //
            // lineDivider2
            //
            lineDivider2.AutoSize = true;
            lineDivider2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            lineDivider2.Controls.Add(tableLayoutPanel3);
            lineDivider2.Dock = DockStyle.Top;
            lineDivider2.HelpFileName = null;
            lineDivider2.LineColor = SystemColors.ControlDark;
            lineDivider2.LineText = "Closing characters";
            lineDivider2.Location = new Point(0, 90);
            lineDivider2.Margin = new Padding(0, 12, 0, 0);
            lineDivider2.Name = "lineDivider2";
            lineDivider2.Padding = new Padding(14, 6, 0, 6);
            lineDivider2.PostImage = null;
            lineDivider2.Size = new Size(688, 207);
            lineDivider2.TabIndex = 1;
            lineDivider2.TabStop = false;
            lineDivider2.Text = "Closing characters";
            lineDivider2.TextColor = Color.Black;
            lineDivider2.Vertical = false;
            //
            // tableLayoutPanel3
            //
            tableLayoutPanel3.AutoSize = true;
            tableLayoutPanel3.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel3.ColumnCount = 1;
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel3.Controls.Add(label1, 0, 1);
            tableLayoutPanel3.Controls.Add(removeDuplicateClosingCharacters, 0, 0);
            tableLayoutPanel3.Controls.Add(flowLayoutPanel1, 0, 2);
            tableLayoutPanel3.Dock = DockStyle.Top;
            tableLayoutPanel3.Location = new Point(14, 22);
            tableLayoutPanel3.Margin = new Padding(0);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            tableLayoutPanel3.RowCount = 3;
            tableLayoutPanel3.RowStyles.Add(new RowStyle());
            tableLayoutPanel3.RowStyles.Add(new RowStyle());
            tableLayoutPanel3.RowStyles.Add(new RowStyle());
            tableLayoutPanel3.Size = new Size(674, 179);
            tableLayoutPanel3.TabIndex = 0;
            //
            // label1
            //
            label1.AutoSize = true;
            label1.Dock = DockStyle.Top;
            label1.Location = new Point(0, 32);
            label1.Margin = new Padding(0, 7, 0, 7);
            label1.Name = "label1";
            label1.Size = new Size(674, 15);
            label1.TabIndex = 1;
            label1.Text = "Automatically insert the corresponding closing character when you type any of the following:";
            //
            // removeDuplicateClosingCharacters
            //
            removeDuplicateClosingCharacters.AutoSize = true;
            removeDuplicateClosingCharacters.Location = new Point(3, 3);
            removeDuplicateClosingCharacters.Name = "removeDuplicateClosingCharacters";
            removeDuplicateClosingCharacters.Size = new Size(282, 19);
            removeDuplicateClosingCharacters.TabIndex = 6;
            removeDuplicateClosingCharacters.Tag = "Engine.OvertypeClosingChars";
            removeDuplicateClosingCharacters.Text = "Remove duplicate closing characters as you type";
            removeDuplicateClosingCharacters.UseVisualStyleBackColor = true;
            //
            // flowLayoutPanel1
            //
            flowLayoutPanel1.AutoSize = true;
            flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            flowLayoutPanel1.Controls.Add(autoInsertClosingSingleQuote);
            flowLayoutPanel1.Controls.Add(autoInsertClosingDoubleQuote);
            flowLayoutPanel1.Controls.Add(autoTerminateMultilineComments);
            flowLayoutPanel1.Controls.Add(autoInsertClosingParanthesis);
            flowLayoutPanel1.Controls.Add(autoInsertClosingSquareBrace);
            flowLayoutPanel1.FlowDirection = FlowDirection.TopDown;
            flowLayoutPanel1.Location = new Point(0, 54);
            flowLayoutPanel1.Margin = new Padding(0);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new Size(177, 125);
            flowLayoutPanel1.TabIndex = 1;
            //
            // autoInsertClosingSingleQuote
            //
            autoInsertClosingSingleQuote.AutoSize = true;
            autoInsertClosingSingleQuote.Location = new Point(3, 3);
            autoInsertClosingSingleQuote.Name = "autoInsertClosingSingleQuote";
            autoInsertClosingSingleQuote.Size = new Size(163, 19);
            autoInsertClosingSingleQuote.TabIndex = 2;
            autoInsertClosingSingleQuote.Tag = "Engine.AutoInsertClosingSingleQuote";
            autoInsertClosingSingleQuote.Text = "&Single quotation mark ( ' )";
            autoInsertClosingSingleQuote.UseVisualStyleBackColor = true;
            //
            // autoInsertClosingDoubleQuote
            //
            autoInsertClosingDoubleQuote.AutoSize = true;
            autoInsertClosingDoubleQuote.Location = new Point(3, 28);
            autoInsertClosingDoubleQuote.Name = "autoInsertClosingDoubleQuote";
            autoInsertClosingDoubleQuote.Size = new Size(171, 19);
            autoInsertClosingDoubleQuote.TabIndex = 5;
            autoInsertClosingDoubleQuote.Tag = "Engine.AutoInsertClosingDoubleQuote";
            autoInsertClosingDoubleQuote.Text = "&Double quotation mark ( \" )";
            autoInsertClosingDoubleQuote.UseVisualStyleBackColor = true;
            //
            // autoTerminateMultilineComments
            //
            autoTerminateMultilineComments.AutoSize = true;
            autoTerminateMultilineComments.Location = new Point(3, 53);
            autoTerminateMultilineComments.Name = "autoTerminateMultilineComments";
            autoTerminateMultilineComments.Size = new Size(137, 19);
            autoTerminateMultilineComments.TabIndex = 4;
            autoTerminateMultilineComments.Tag = "Engine.AutoTerminateMultilineComments";
            autoTerminateMultilineComments.Text = "&Comment mark ( */ )";
            autoTerminateMultilineComments.UseVisualStyleBackColor = true;
            //
            // autoInsertClosingParanthesis
            //
            autoInsertClosingParanthesis.AutoSize = true;
            autoInsertClosingParanthesis.Location = new Point(3, 78);
            autoInsertClosingParanthesis.Name = "autoInsertClosingParanthesis";
            autoInsertClosingParanthesis.Size = new Size(93, 19);
            autoInsertClosingParanthesis.TabIndex = 3;
            autoInsertClosingParanthesis.Tag = "Engine.AutoInsertClosingParenthesis";
            autoInsertClosingParanthesis.Text = "&Parenthesis )";
            autoInsertClosingParanthesis.UseVisualStyleBackColor = true;
            //
            // autoInsertClosingSquareBrace
            //
            autoInsertClosingSquareBrace.AutoSize = true;
            autoInsertClosingSquareBrace.Location = new Point(3, 103);
            autoInsertClosingSquareBrace.Name = "autoInsertClosingSquareBrace";
            autoInsertClosingSquareBrace.Size = new Size(125, 19);
            autoInsertClosingSquareBrace.TabIndex = 1;
            autoInsertClosingSquareBrace.Tag = "Engine.AutoInsertClosingSquareBrace";
            autoInsertClosingSquareBrace.Text = "Square &bracket ( ] )";
            autoInsertClosingSquareBrace.UseVisualStyleBackColor = true;
            //
            // AutoCompleteSpecialCharactersPage
            //
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "AutoCompleteSpecialCharactersPage";
            Size = new Size(688, 519);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            lineDivider1.ResumeLayout(false);
            lineDivider1.PerformLayout();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            lineDivider2.ResumeLayout(false);
            lineDivider2.PerformLayout();
            tableLayoutPanel3.ResumeLayout(false);
            tableLayoutPanel3.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
