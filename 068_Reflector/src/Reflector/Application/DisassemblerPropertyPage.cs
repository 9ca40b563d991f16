/*
 * Settings page control for disassembler options. When it gets a parent, it builds its child
 * controls and then calls Cancel to load the stored values from one configuration section into
 * them. Commit writes the control states back to that section and sets the language manager's
 * active language. Each combo box's item order must match the index switches in Commit and the
 * string chains in Cancel. The child control fields stay null until OnParentChanged runs with a
 * non-null parent, so Commit and Cancel must not be called before that.
 */
using System.Windows.Forms;
using App.Resources;

namespace Reflector.Application
{
    class DisassemblerPropertyPage : Control, IPropertyPage
    {
        /// <summary>
        /// Source of the configuration section that Commit and Cancel both read and write.
        /// </summary>
        private IConfigurationManager configurationManager;
        /// <summary>
        /// May be null: Commit and Cancel both check it before touching languages.
        /// </summary>
        private ILanguageManager languageManager;
        /// <summary>
        /// This and the controls below are created in OnParentChanged and replaced each time the
        /// page gets a new parent.
        /// </summary>
        private CheckBox showSymbolsCheckBox;
        private ComboBox languageComboBox;
        private ComboBox optimizationComboBox;
        private ComboBox documentationComboBox;
        private ComboBox numberFormatComboBox;
        private TextBox indentationTextBox;
		private CheckBox m_SaveTabsWhenICloseReflectorCheckbox;
		/// <summary>
		/// Only stores the managers. No child controls exist yet; they are built in
		/// OnParentChanged.
		/// </summary>
		public DisassemblerPropertyPage(IConfigurationManager configurationManager, ILanguageManager languageManager)
        {
            this.configurationManager = configurationManager;
            this.languageManager = languageManager;
            // The page is a container, so focus goes to its child controls rather than to the page
            // itself.
            this.TabStop = false;
        }

        public string Title
        {
            // The same resource string is used as the configuration section key in Commit and
            // Cancel, so the page title and section name always match.
            get => (string)StringTable2.TextAt32278Len24();
        }

        public void Commit()
        {
            // The third SetProperty argument for each key is the same string Cancel passes as the
            // GetProperty fallback for that key.
            IConfiguration configuration = configurationManager[(string)StringTable2.TextAt32278Len24()];
            // Each checkbox is stored as one of two strings. Cancel treats only the first one as
            // checked.
            configuration.SetProperty((string)StringTable2.ShowSymbolsKey(), showSymbolsCheckBox.Checked ? (string)StringTable2.TextAt11400Len8() : (string)StringTable2.StringSegment206(), (string)StringTable2.TextAt11400Len8());
			configuration.SetProperty((string)StringTable2.SaveTabsKey(), m_SaveTabsWhenICloseReflectorCheckbox.Checked ? (string)StringTable2.TextAt11400Len8() : (string)StringTable2.StringSegment206(), (string)StringTable2.TextAt11400Len8());
			// The text is written as typed, with no check that it is numeric.
			configuration.SetProperty((string)StringTable2.TextAt17758Len22(), this.indentationTextBox.Text, (string)StringTable2.TextAt1016Len2());

            // A SelectedIndex of -1 matches no case, so the stored value is left as it was. Cases
            // 0 to 2 follow the order of the items added in OnParentChanged.
            switch (numberFormatComboBox.SelectedIndex)
            {
                case 0:
                    configuration.SetProperty((string)StringTable2.GetTextAt31058(), (string)StringTable2.DecodeSpan13212x8(), (string)StringTable2.DecodeSpan13212x8());
                    break;
                case 1:
                    configuration.SetProperty((string)StringTable2.GetTextAt31058(), (string)StringTable2.NumberFormatOption2(), (string)StringTable2.DecodeSpan13212x8());
                    break;
                case 2:
                    configuration.SetProperty((string)StringTable2.GetTextAt31058(), (string)StringTable2.ReadFragment46316Len14(), (string)StringTable2.DecodeSpan13212x8());
                    break;
            }

            // Index 1 stores a string that differs from its displayed item text. Cancel maps that
            // stored string back to index 1.
            switch (documentationComboBox.SelectedIndex)
            {
                case 0:
                    configuration.SetProperty((string)StringTable2.TextAt892Len26(), (string)StringTable2.TextAt40016Len18(), (string)StringTable2.TextAt40016Len18());
                    break;
                case 1:
                    configuration.SetProperty((string)StringTable2.TextAt892Len26(), (string)StringTable2.TextAt37670Len6(), (string)StringTable2.TextAt40016Len18());
                    break;
                case 2:
                    configuration.SetProperty((string)StringTable2.TextAt892Len26(), (string)StringTable2.CommonOptionText(), (string)StringTable2.TextAt40016Len18());
                    break;
            }

            // Only index 0 displays the same string it stores. Index 4 stores the fallback value,
            // so a section with no value loads as index 4 in Cancel.
            switch (optimizationComboBox.SelectedIndex)
            {
                case 0:
                    configuration.SetProperty((string)StringTable2.ReadSegment6736x24(), (string)StringTable2.CommonOptionText(), (string)StringTable2.ReadSegment1016x6());
                    break;
                case 1:
                    configuration.SetProperty((string)StringTable2.ReadSegment6736x24(), (string)StringTable2.ReadTextAt32440Len6(), (string)StringTable2.ReadSegment1016x6());
                    break;
                case 2:
                    configuration.SetProperty((string)StringTable2.ReadSegment6736x24(), (string)StringTable2.ReadTextAt17120Len6(), (string)StringTable2.ReadSegment1016x6());
                    break;
                case 3:
                    configuration.SetProperty((string)StringTable2.ReadSegment6736x24(), (string)StringTable2.ReadSegment42364x6(), (string)StringTable2.ReadSegment1016x6());
                    break;
                case 4:
                    configuration.SetProperty((string)StringTable2.ReadSegment6736x24(), (string)StringTable2.ReadSegment1016x6(), (string)StringTable2.ReadSegment1016x6());
                    break;
            }

            // Relies on the combo's indices lining up with Languages, which holds because Cancel
            // fills the combo in list order.
            if (this.languageManager != null)
                this.languageManager.ActiveLanguage = this.languageManager.Languages[this.languageComboBox.SelectedIndex];
        }

        /// <summary>
        /// Reloads every control from the configuration, discarding unsaved edits. OnParentChanged
        /// also calls it for the first load, so it must run only after every control field exists.
        /// </summary>
        public void Cancel()
        {
            IConfiguration configuration = configurationManager[(string)StringTable2.TextAt32278Len24()];

            // A flag key holding the checked string is removed and replaced by documentation
            // option 1. This runs before the documentation key is read below, so the combo then
            // shows index 1.
            if (configuration.HasProperty((string)StringTable2.ReadSegment884x34()) && configuration.GetProperty((string)StringTable2.ReadSegment884x34()) == (string)StringTable2.TextAt11400Len8())
            {
                configuration.ClearProperty((string)StringTable2.ReadSegment884x34());
                configuration.SetProperty((string)StringTable2.TextAt892Len26(), (string)StringTable2.TextAt37670Len6());
            }

            // A missing key falls back to the checked string, so the box starts checked. Any
            // stored value other than that string unchecks it.
            this.showSymbolsCheckBox.Checked = configuration.GetProperty((string)StringTable2.ShowSymbolsKey(), (string)StringTable2.TextAt11400Len8()) == (string)StringTable2.TextAt11400Len8();
			this.m_SaveTabsWhenICloseReflectorCheckbox.Checked = configuration.GetProperty((string)StringTable2.SaveTabsKey(), (string)StringTable2.TextAt11400Len8()) == (string)StringTable2.TextAt11400Len8();
			this.indentationTextBox.Text = configuration.GetProperty((string)StringTable2.TextAt17758Len22(), (string)StringTable2.TextAt1016Len2());

            // A missing key yields the index 0 string. An unrecognised value leaves SelectedIndex
            // unchanged, which is -1 on a freshly built combo.
            string numberFormat = configuration.GetProperty((string)StringTable2.GetTextAt31058(), (string)StringTable2.DecodeSpan13212x8());
            if (numberFormat == (string)StringTable2.DecodeSpan13212x8())
                numberFormatComboBox.SelectedIndex = 0;
            else if (numberFormat == (string)StringTable2.NumberFormatOption2())
                numberFormatComboBox.SelectedIndex = 1;
            else if (numberFormat == (string)StringTable2.ReadFragment46316Len14())
                numberFormatComboBox.SelectedIndex = 2;

            // A missing key yields the string matched by the last branch, so the combo selects
            // index 4.
            string optimization = configuration.GetProperty((string)StringTable2.ReadSegment6736x24(), (string)StringTable2.ReadSegment1016x6());
            if (optimization == (string)StringTable2.CommonOptionText())
                optimizationComboBox.SelectedIndex = 0;
            else if (optimization == (string)StringTable2.ReadTextAt32440Len6())
                optimizationComboBox.SelectedIndex = 1;
            else if (optimization == (string)StringTable2.ReadTextAt17120Len6())
                optimizationComboBox.SelectedIndex = 2;
            else if (optimization == (string)StringTable2.ReadSegment42364x6())
                optimizationComboBox.SelectedIndex = 3;
            else if (optimization == (string)StringTable2.ReadSegment1016x6())
                optimizationComboBox.SelectedIndex = 4;

            // A missing key yields the first item's string, so the combo selects index 0.
            string documentation = configuration.GetProperty((string)StringTable2.TextAt892Len26(), (string)StringTable2.TextAt40016Len18());
            if (documentation == (string)StringTable2.TextAt40016Len18())
                documentationComboBox.SelectedIndex = 0;
            else if (documentation == (string)StringTable2.TextAt37670Len6())
                documentationComboBox.SelectedIndex = 1;
            else if (documentation == (string)StringTable2.CommonOptionText())
                documentationComboBox.SelectedIndex = 2;

            // The list is cleared and refilled on every call so that item i always corresponds to
            // Languages[i]. If ActiveLanguage matches no entry under ==, nothing is selected.
            this.languageComboBox.Items.Clear();
            if (this.languageManager != null)
            {
                for (int i = 0; i < this.languageManager.Languages.Count; i++)
                {
                    this.languageComboBox.Items.Add(this.languageManager.Languages[i].Name);
                    if (this.languageManager.ActiveLanguage == this.languageManager.Languages[i])
                        this.languageComboBox.SelectedIndex = i;
                }
            }

        }

        /// <summary>
        /// Builds the page only when a parent is attached. Being removed from a parent does nothing
        /// beyond the base call.
        /// </summary>
        protected override void OnParentChanged(System.EventArgs e)
        {
            if (Parent != null)
            {
                // Removes any controls from an earlier parent change, so a re-parented page does
                // not stack duplicate controls.
                Controls.Clear();
                // Fixed pixel layout: rows are 27 pixels apart, and each label sits 3 pixels below
                // the top of its control to line up with it.
                ClientSize = new System.Drawing.Size(256, 256);

                showSymbolsCheckBox = new CheckBox();
                showSymbolsCheckBox.FlatStyle = FlatStyle.System;
                showSymbolsCheckBox.Location = new System.Drawing.Point(0, 0);
                showSymbolsCheckBox.Size = new System.Drawing.Size(200, 24);
                showSymbolsCheckBox.Text = (string)StringTable2.ShowSymbolsText();
                Controls.Add(showSymbolsCheckBox);

                Label languageLabel = new Label();
                languageLabel.FlatStyle = FlatStyle.System;
                languageLabel.Text = (string)StringTable2.LanguageLabelText();
                languageLabel.Location = new System.Drawing.Point(0, 35);
                languageLabel.Size = new System.Drawing.Size(80, 16);
                Controls.Add(languageLabel);

                languageComboBox = new ComboBox();
                languageComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                languageComboBox.Location = new System.Drawing.Point(85, 32);
                languageComboBox.Width = 123;
                Controls.Add(languageComboBox);

                Label optimizationLabel = new Label();
                optimizationLabel.FlatStyle = FlatStyle.System;
                optimizationLabel.Text = (string)StringTable2.OptimizationLabelText();
                optimizationLabel.Location = new System.Drawing.Point(0, 62);
                optimizationLabel.Size = new System.Drawing.Size(80, 16);
                Controls.Add(optimizationLabel);

                optimizationComboBox = new ComboBox();
                optimizationComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                optimizationComboBox.Location = new System.Drawing.Point(85, 59);
                optimizationComboBox.Width = 123;
                // Item order here fixes the indices used by Commit's switch and Cancel's chain.
                // Only this first item's text equals the value it stores.
                optimizationComboBox.Items.Add((string)StringTable2.CommonOptionText());
                optimizationComboBox.Items.Add((string)StringTable2.OptimizationItem2());
                optimizationComboBox.Items.Add((string)StringTable2.OptimizationItem3());
                optimizationComboBox.Items.Add((string)StringTable2.OptimizationItem4());
                optimizationComboBox.Items.Add((string)StringTable2.OptimizationItem5());
                Controls.Add(optimizationComboBox);

                Label documentationLabel = new Label();
                documentationLabel.FlatStyle = FlatStyle.System;
                documentationLabel.Text = (string)StringTable2.DocumentationLabelText();
                documentationLabel.Location = new System.Drawing.Point(0, 89);
                documentationLabel.Size = new System.Drawing.Size(80, 16);
                Controls.Add(documentationLabel);

                documentationComboBox = new ComboBox();
                documentationComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                documentationComboBox.Location = new System.Drawing.Point(85, 86);
                documentationComboBox.Width = 123;
                // The first and third item texts are the stored values themselves. The middle
                // item's stored value differs from its text.
                documentationComboBox.Items.Add((string)StringTable2.TextAt40016Len18());
                documentationComboBox.Items.Add((string)StringTable2.DocumentationItem2());
                documentationComboBox.Items.Add((string)StringTable2.CommonOptionText());
                Controls.Add(documentationComboBox);

                Label numberFormatLabel = new Label();
                numberFormatLabel.FlatStyle = FlatStyle.System;
                numberFormatLabel.Text = (string)StringTable2.NumberFormatLabelText();
                numberFormatLabel.Location = new System.Drawing.Point(0, 116);
                numberFormatLabel.Size = new System.Drawing.Size(80, 16);
                Controls.Add(numberFormatLabel);

                numberFormatComboBox = new ComboBox();
                numberFormatComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                numberFormatComboBox.Location = new System.Drawing.Point(85, 113);
                numberFormatComboBox.Width = 123;
                // All three item texts are the exact strings Commit stores and Cancel compares
                // against.
                numberFormatComboBox.Items.Add((string)StringTable2.DecodeSpan13212x8());
                numberFormatComboBox.Items.Add((string)StringTable2.NumberFormatOption2());
                numberFormatComboBox.Items.Add((string)StringTable2.ReadFragment46316Len14());
                Controls.Add(numberFormatComboBox);

                Label indentationLabel = new Label();
                indentationLabel.FlatStyle = FlatStyle.System;
                indentationLabel.Text = (string)StringTable2.IndentationLabelText();
                indentationLabel.Location = new System.Drawing.Point(0, 143);
                indentationLabel.Size = new System.Drawing.Size(80, 16);
                Controls.Add(indentationLabel);

                indentationTextBox = new TextBox();
                indentationTextBox.Location = new System.Drawing.Point(85, 140);
                indentationTextBox.Width = 36;
                Controls.Add(indentationTextBox);

				m_SaveTabsWhenICloseReflectorCheckbox = new CheckBox();
				m_SaveTabsWhenICloseReflectorCheckbox.FlatStyle = FlatStyle.System;
				// Placed at y 214, leaving a gap below the indentation row at y 140.
				m_SaveTabsWhenICloseReflectorCheckbox.Location = new System.Drawing.Point(0, 214);
				m_SaveTabsWhenICloseReflectorCheckbox.Size = new System.Drawing.Size(200, 24);
				m_SaveTabsWhenICloseReflectorCheckbox.Text = (string)StringTable2.SaveTabsText();
				Controls.Add(m_SaveTabsWhenICloseReflectorCheckbox);

				// Must come after every control above is created, because Cancel sets each of
				// them.
				Cancel();
            }

            // Called in both cases, so the base control's parent-change handling always runs.
            base.OnParentChanged(e);
        }
    }
}
