namespace ZalriLio.SQLDataGenerator.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using ZalriLio.SQLDataGenerator.UI.Controls;
    using ZalriLio.SQLDataGenerator.UI.Properties;

    public class FindEditControl : UserControl
    {
        #region Variables

        private readonly Image m_XImage;
        private readonly Image m_mag;

        private bool m_WarningHighlight;

        /// <summary>
        /// Starts true so that the SetXMode(false) call in the constructor gets past the no-change
        /// guard and actually swaps in the magnifier image.
        /// </summary>
        private bool m_IsInXMode = true;
        
        private readonly Color m_WarningHighlightColour = Color.FromArgb(255, 204, 153);
        private readonly Color m_NormalHighlightColour = SystemColors.Window;

        #endregion Variables

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FindEditControl"/> class.
        /// </summary>
        public FindEditControl()
        {
            InitializeComponent();
            
            // Captured before SetXMode overwrites button 0, because this designer-set image is the
            // only copy of the X glyph the control keeps.
            m_XImage = FindTextBox.Properties.Buttons[0].Image;
            m_mag = Resources.mag8x8;

            // The box starts unfocused, so it shows the magnifier. The X appears only on Enter.
            SetXMode(false);
            // The drop-down button stays disabled until the history has items or an item is being
            // added.
            SetFindMRUButtonEnabled(false);

            //Set the 'MRU' values for this MRU
            FindTextBox.AddingMRUItem += AddingMRUItem;
        }

        #endregion Constructor

        #region Public, override and related properties

        /// <summary>
        /// Gets or sets the text colour.
        /// </summary>
        /// <value>The text colour.</value>
        public Color TextColor
        {
            get { return m_HiddenTablesLabel.ForeColor; }
            // Only the two labels are recoloured. The text box keeps its own fore colour.
            set { m_FindTextBoxLabel.ForeColor = m_HiddenTablesLabel.ForeColor = value; }
        }

        /// <summary>
        /// Gets or sets the history.
        /// </summary>
        /// <value>The history.</value>
        public IList<string> History
        {
            get
            {
                List<string> list = new List<string>();

                // Non-string items, nulls and empty strings are skipped, so the returned list can
                // be shorter than Items.Count.
                foreach (object item in FindTextBox.Properties.Items)
                {
                    string str = item as string;
                    if (!string.IsNullOrEmpty(str))
                        list.Add(str);
                }

                return list;
            }
            set
            {
                int index = 0;
                // Replaces the whole history rather than merging. The values keep the order of the
                // supplied list.
                FindTextBox.Properties.Items.Clear();

                foreach (string str in value)
                    FindTextBox.Properties.Items.Insert(index++, str);
            }
        }

        #endregion Public, override and related properties

        /// <summary>
        /// Override this to hide/unhide tables as the search text changes
        /// </summary>
        /// <param name="filterText"></param>
        protected virtual void PreSetFilterTables(string filterText)
        {
            //This is overridden and used by the DatabaseFindControl to tweak output information
        }

        /// <summary>
        /// Once the application has processed a string to highlight/hide it from the UI
        /// it can use this to then set the visual display: the hidden tables label and
        /// the warning highlight of the text box (used when all tables are hidden).
        /// </summary>
        /// <param name="numberTablesHidden">The number tables hidden.</param>
        /// <param name="textToDisplay">The text to display.</param>
        protected void PostSetFilterTables(int numberTablesHidden, string textToDisplay)
        {
            /* Sets up the control to display that a number of tables have been hidden */

            if (numberTablesHidden == 0)
            {
                // Zero hidden tables means nothing to report, so the label is hidden and any
                // orange highlight is cleared.
                m_HiddenTablesLabel.Visible = false;
                SetWarningHighlight(false);
            }
            else
            {
                //-1 is returned when all items are hidden
                if (numberTablesHidden == -1)
                    SetWarningHighlight(true);
                else
                    SetWarningHighlight(false);

                // Any non-zero count shows the caller's text. This includes -1, which also turns
                // on the warning colour.
                m_HiddenTablesLabel.Text = textToDisplay;
                m_HiddenTablesLabel.Visible = true;
            }
        }

        /// <summary>
        /// Gets the control width.
        /// </summary>
        /// <returns></returns>
        public int GetControlWidth()
        {
            int width;

            // Without the hidden-tables label, the width runs from the "Find:" label to the right
            // edge. With the designer sizes that is 341 - 149 = 192.
            width = Width - m_FindTextBoxLabel.Location.X;

            if (m_HiddenTablesLabel.Visible)
            {
                using (Graphics g = CreateGraphics())
                {
                    // The label is right-aligned, so only the measured text width counts, not the
                    // label's full width. For example, with Width 341, label X 2, label width 141
                    // and text measuring 80, the result is 341 - (2 + 141 - 80) = 278.
                    width = Width - (m_HiddenTablesLabel.Location.X + m_HiddenTablesLabel.Size.Width - (int)g.MeasureString(m_HiddenTablesLabel.Text, m_HiddenTablesLabel.Font).Width);
                }
            }

            return width;
        }

        /// <summary>
        /// Sets the X mode.
        /// To prevent a redraw on the editor buttons
        /// we only update when the mode is changed
        /// </summary>
        /// <param name="inXMode">if set to <c>true</c> [in X mode].</param>
        private void SetXMode(bool inXMode)
        {
            // Button images are only reassigned on a real change, which avoids redrawing the
            // editor buttons on every Enter or Leave.
            if (m_IsInXMode == inXMode)
                return;

            m_IsInXMode = inXMode;

            //Setting inXMode to be true indicates the X icon is to be displayed
            if (!inXMode)
            {
                // Set image to MagGlass
                FindTextBox.Properties.Buttons[0].Image = m_mag;
            }
            else
            {
                // Set image to X
                FindTextBox.Properties.Buttons[0].Image = m_XImage;
            }
        }

        /// <summary>
        /// Handles the Leave event of the textControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void textControl_Leave(object sender, EventArgs e)
        {
            //Remove the warning highlights after the user has finished typing (not been unable to find something then
            //deleted the text)
            PreSetFilterTables(FindTextBox.Text);

            //Reset to the magglass icon
            SetXMode(false);
        }

        /// <summary>
        /// Handles the Enter event of the textControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void textControl_Enter(object sender, EventArgs e)
        {
            //Show the X icon (if the user can remove the text)
            SetXMode(true);
        }

        /// <summary>
        /// Handles the EditValueChanged event of the textControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void textControl_EditValueChanged(object sender, EventArgs e)
        {
            //Re run the filter on various actions
            PreSetFilterTables(FindTextBox.Text);
        }

        /// <summary>
        /// Gets the text from the box.
        /// </summary>
        /// <value>The text.</value>
        public string FilterText
        {
            get { return FindTextBox.Text; }
        }

        /// <summary>
        /// Clears the text box.
        /// </summary>
        public void ClearFilterBox()
        {
            FindTextBox.Text = string.Empty;
        }

        /// <summary>
        /// Handles the ButtonPressed event of the textControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DevExpress.XtraEditors.Controls.ButtonPressedEventArgs"/> instance containing the event data.</param>
        private void textControl_ButtonPressed(object sender, ButtonPressedEventArgs e)
        {
            int index = e.Button.Index;

            // Only button 0, the glyph button, clears the text. Button 1 is the drop-down
            // (ActionButtonIndex = 1) and is handled by the editor itself.
            if (index != 0)
                return;

            //Clear the search text and re run the filter
            FindTextBox.EditValue = string.Empty;

            // The filter is run explicitly here rather than waiting for the buffered
            // EditValueChanged, so clearing the text updates the tree straight away.
            PreSetFilterTables(FindTextBox.Text);
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the textControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void textControl_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Sets the history enabled.
        /// </summary>
        /// <param name="hasChanged">if set to <c>true</c> [has changed].</param>
        private void SetFindMRUButtonEnabled(bool hasChanged)
        {
            bool buttonEnabled;

            //Only enable the button if there is food for it in the MRU menu
            if (FindTextBox.Properties.Items.Count > 0 || hasChanged)
                buttonEnabled = true;
            else
                buttonEnabled = false;

            // Enabled is only written when it differs, which avoids needless repaints of the
            // button.
            if (buttonEnabled != FindTextBox.Properties.Buttons[1].Enabled)
                FindTextBox.Properties.Buttons[1].Enabled = buttonEnabled;
        }

        /// <summary>
        /// Handle the adding of a new MRU item to this text box.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DevExpress.XtraEditors.Controls.AddingMRUItemEventArgs"/> instance containing the event data.</param>
        private void AddingMRUItem(object sender, AddingMRUItemEventArgs e)
        {
            // A snapshot of the current items plus the candidate, with duplicates excluded.
            List<string> newItems = new List<string>();

            foreach (var currentItem in FindTextBox.Properties.Items)
            {
                var item = currentItem.ToString();
                if (item != null) newItems.Add(item);
            }

            string candidateMRUItem = e.Item as string;
            if (candidateMRUItem != null && !newItems.Contains(candidateMRUItem))
            {
                newItems.Add(candidateMRUItem);
            }

            // An item is being added, so the drop-down now has content and its button must be
            // enabled.
            SetFindMRUButtonEnabled(true);
        }

        /// <summary>
        /// Turns on/off warning highlighting of the textbox
        /// </summary>
        /// <param name="isInWarningMode"></param>
        private void SetWarningHighlight(bool isInWarningMode)
        {
            //This flag is used to prevent repaint events being fired when the button colours
            //are set.
            if (isInWarningMode == m_WarningHighlight)
                return;

            // Selection and popup state are saved first, because the forced repaint below can
            // reset the caret and close the drop-down.
            int start = FindTextBox.SelectionStart;
            int length = FindTextBox.SelectionLength;
            bool isPopupOpen = FindTextBox.IsPopupOpen;

            if (isInWarningMode)
            {
                FindTextBox.Properties.Appearance.BackColor = m_WarningHighlightColour;

                //Loop through and adjust the colour of both buttons to match the text box's
                foreach (EditorButton button in FindTextBox.Properties.Buttons)
                {
                    // The buttons get the same colour as the box so that the whole editor appears
                    // as one orange field.
                    button.Appearance.BackColor = m_WarningHighlightColour;
                }
            }
            else
            {
                //Reset both colours to normal
                FindTextBox.Properties.Appearance.BackColor = m_NormalHighlightColour;

                foreach (EditorButton button in FindTextBox.Properties.Buttons)
                {
                    button.Appearance.BackColor = m_NormalHighlightColour;
                }
            }

            //While doing this, make sure that the position the cursor is in doesn't change, although field
            //contents won't, just to be sure
            FindTextBox.Invalidate(true);
            // Refresh paints synchronously, so the new colour shows even while the user keeps
            // typing.
            FindTextBox.Refresh();
            FindTextBox.SelectionStart = start;
            FindTextBox.SelectionLength = length;
            
            if (isPopupOpen)
            {
                // The drop-down is reopened if it was open, so a highlight change while browsing
                // history doesn't close it.
                FindTextBox.ShowPopup();
            }

			// The flag is set last, after the visual change, so the guard at the top only skips
			// states that have really been applied.
			m_WarningHighlight = isInWarningMode;
        }

        #region Component Designer generated code

        #region Variables

        private IContainer components;
        private MRUEdit FindTextBox;
        private Label m_HiddenTablesLabel;
        private LabelControl m_FindTextBoxLabel;

        #endregion Variables

        #region Methods

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.UserControl"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            // ReSharper disable InconsistentNaming
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FindEditControl));
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            
            FindTextBox = new DevExpress.XtraEditors.MRUEdit();
            m_HiddenTablesLabel = new System.Windows.Forms.Label();
            m_FindTextBoxLabel = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(FindTextBox.Properties)).BeginInit();
            SuspendLayout();
            
            m_FindTextBoxLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            m_FindTextBoxLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8F);
            m_FindTextBoxLabel.Appearance.ForeColor = System.Drawing.SystemColors.ControlText;
            m_FindTextBoxLabel.Appearance.Options.UseFont = true;
            m_FindTextBoxLabel.Appearance.Options.UseForeColor = true;
            m_FindTextBoxLabel.Location = new System.Drawing.Point(149, 5);
            m_FindTextBoxLabel.Name = "m_FindLabel";
            m_FindTextBoxLabel.Size = new System.Drawing.Size(24, 13);
            m_FindTextBoxLabel.TabIndex = 108;
            m_FindTextBoxLabel.Text = "Find:";
            
            FindTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            FindTextBox.Location = new System.Drawing.Point(178, 2);
            FindTextBox.Name = "m_FindTextBox";
            FindTextBox.Properties.ActionButtonIndex = 1;
            serializableAppearanceObject1.BackColor = System.Drawing.SystemColors.Window;
            serializableAppearanceObject1.Options.UseBackColor = true;
            serializableAppearanceObject2.BackColor = System.Drawing.SystemColors.Window;
            serializableAppearanceObject2.Options.UseBackColor = true;
            FindTextBox.Properties.Buttons.AddRange(new [] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", 7, true, true, false, DevExpress.Utils.HorzAlignment.Center, (Image)resources.GetObject("m_FindTextBox.Properties.Buttons"), new DevExpress.Utils.KeyShortcut(Keys.None), serializableAppearanceObject1),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo, "", 6, true, true, false, DevExpress.Utils.HorzAlignment.Center, null, new DevExpress.Utils.KeyShortcut(Keys.None), serializableAppearanceObject2)});
            FindTextBox.Properties.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
            FindTextBox.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            FindTextBox.Properties.MaxItemCount = 10;
            FindTextBox.Properties.MaxLength = 150;
            FindTextBox.Size = new Size(160, 20);
            FindTextBox.TabIndex = 109;
            FindTextBox.ToolTip = "Type here to search for tables";
            FindTextBox.Leave += new EventHandler(textControl_Leave);
            FindTextBox.EditValueChanged += new EventHandler(textControl_EditValueChanged);
            FindTextBox.Enter += new EventHandler(textControl_Enter);
            FindTextBox.SelectedIndexChanged += new EventHandler(textControl_SelectedIndexChanged);
            FindTextBox.ButtonPressed += new ButtonPressedEventHandler(textControl_ButtonPressed);
            
            m_HiddenTablesLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            m_HiddenTablesLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            m_HiddenTablesLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            m_HiddenTablesLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            m_HiddenTablesLabel.Location = new System.Drawing.Point(2, 5);
            m_HiddenTablesLabel.Name = "m_HiddenTablesLabel";
            m_HiddenTablesLabel.Size = new System.Drawing.Size(141, 13);
            m_HiddenTablesLabel.TabIndex = 110;
            m_HiddenTablesLabel.Text = "0 hidden tables";
            m_HiddenTablesLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            m_HiddenTablesLabel.Visible = false;
            
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(FindTextBox);
            Controls.Add(m_HiddenTablesLabel);
            Controls.Add(m_FindTextBoxLabel);
            Name = "FindEditControl";
            Size = new Size(341, 24);
            ((System.ComponentModel.ISupportInitialize)(FindTextBox.Properties)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        // ReSharper restore InconsistentNaming
        #endregion Component Designer generated code

        #endregion Methods
    }


    /// <summary>
    /// This class inherits from the text control and performs search action on the database tree
    /// </summary>
    public class DatabaseFindControl : FindEditControl
    {
        #region Variables

        private DatabaseTree m_ParentProject;

        #endregion Variables

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseFindControl"/> class.
        /// </summary>
        public DatabaseFindControl()
            : base()
        {
            //This is a special version of the control for the database tree
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the parent project.
        /// </summary>
        /// <value>The parent project.</value>
        public DatabaseTree ParentProject
        {
            // This must be set before the text box raises any change, Leave or clear, because
            // PreSetFilterTables calls it without a null check.
            get { return m_ParentProject; }
            set { m_ParentProject = value; }
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// This method hides tables in the UI as the user changes the search text
        /// </summary>
        /// <param name="filterText"></param>
        protected override void PreSetFilterTables(string filterText)
        {
            int count = 0;

            //Tell the parent project to hide/unhide items
            count = ParentProject.SetFilterText(filterText);

            //Now display this count or a message in the info label
            string displayText;
            switch (count)
            {
                case 0:
                    // An empty string is fine here, because PostSetFilterTables hides the label
                    // when the count is zero.
                    displayText = string.Empty;
                    break;
                case 1:
                    displayText = "1 table hidden";
                    break;
                case -1:
                    displayText = "All tables hidden";
                    break;
                default:
                    // For example, a count of 5 gives "5 hidden tables".
                    displayText = string.Format("{0} hidden tables", count);
                    break;
            }

            /* Now show the correct information about the hidden fields in the UI */
            PostSetFilterTables(count, displayText);

            //Force a rebuild of the tables
            ParentProject.FilterChanged();
        }

        #region Component Designer generated code

        #region Variables

        private IContainer components;

        #endregion Variables

        #region Methods 

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.UserControl"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatabaseFindControl));
            
            SuspendLayout();
            
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            History = (IList<string>)(resources.GetObject("$this.History"));
            Name = "DatabaseFindControl";
            TextColor = System.Drawing.SystemColors.WindowText;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion Component Designer generated code

        #endregion Methods

        #endregion Methods
    }
}
