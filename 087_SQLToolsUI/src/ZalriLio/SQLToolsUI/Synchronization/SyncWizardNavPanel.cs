/*
 * Shows a wizard's choices as a titled column of radio buttons, one per BackupActionItem, and
 * tells subscribers the Command of whichever item becomes checked. Populate rebuilds the table and
 * checks the first item, which already raises the selection event, so subscribers registered
 * beforehand see item 0. selectedOptionValue is the shared state: the check handler writes it, the
 * row paint handler highlights that row, and GetOption resolves it to an item. Because each button
 * sits in its own panel, the check handler unchecks the others itself, with a flag guarding
 * against re-entry.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;
using ZalriLio.SQLToolsUI.ApplicationHandling;

namespace ZalriLio.SQLToolsUI.Synchronization
{
    public class SyncWizardNavPanel : UserControl
    {
        /// <summary>
        /// One font instance shared by the option buttons of every panel instance.
        /// </summary>
        private static readonly Font navTitleFont = new Font("Tahoma", 8.25f);

        /// <summary>
        /// Option buttons in row order; entry i has Tag i and stands for navTitlesValue[i]. Cleared
        /// at the start of every Populate.
        /// </summary>
        private readonly List<RadioButton> radioButtonOptions = new List<RadioButton>();

        /// <summary>
        /// Event data carrying only the Command of the selected BackupActionItem, not its index or
        /// title.
        /// </summary>
        internal class NavSelectionEventArgs : EventArgs
        {
            private readonly object commandObject;
            internal NavSelectionEventArgs(object command) { commandObject = command;}
            internal object GetCommand() { return commandObject;}
        }

        /// <summary>
        /// Delegate field exposed only through AddSelectionChanged and RemoveSelectionChanged; it
        /// is null when no handler is attached, which NavTitleHasChanged checks before raising.
        /// </summary>
        private EventHandler<NavSelectionEventArgs> OptionChangedEvent;

        internal void AddSelectionChanged(EventHandler<NavSelectionEventArgs> handler)
        {
            OptionChangedEvent += handler;
        }

        internal void RemoveSelectionChanged(EventHandler<NavSelectionEventArgs> handler)
        {
            OptionChangedEvent -= handler;
        }

        /// <summary>
        /// Items from the last non-empty Populate; an empty or null Populate leaves the previous
        /// list here.
        /// </summary>
        private IList<BackupActionItem> navTitlesValue;
        /// <summary>
        /// Index of the checked item, written by OnNavTitleCheckedChanged or SelectItem and read by
        /// PaintNavTitlePanel and GetOption.
        /// </summary>
        private int selectedOptionValue;

        /// <summary>
        /// Keyboard focus cursor for ProcessTabKey, kept apart from selectedOptionValue so tabbing
        /// moves focus without going through the selection logic here.
        /// </summary>
        private int initialSelectionValue;
        /// <summary>
        /// Set while OnNavTitleCheckedChanged runs, so nested CheckedChanged calls return at once.
        /// </summary>
        private bool performingCheckedChange = false;
        private IContainer components;

        public SyncWizardNavPanel()
        {
            InitializeComponent();
            // Attached after InitializeComponent, because that is where optionsLayoutPanel is
            // created.
            optionsLayoutPanel.Paint += OptionsLayoutPanelOnPaint;
        }

        internal IList<BackupActionItem> GetItems()
        {
            return navTitlesValue;
        }

        internal void SelectItem(int optionIndex)
        {
            if (radioButtonOptions.Count == 0)
            {
                // The panel is blank after an empty Populate, so the stored list is selected directly.
                selectedOptionValue = optionIndex;
                NavTitleHasChanged();
                return;
            }
            // Checking a button routes through OnNavTitleCheckedChanged, which sets the index,
            // repaints and raises the event. optionIndex must lie in 0..Count-1 or the list
            // indexer throws, and checking an already checked button raises nothing, because
            // Checked only fires CheckedChanged on a change.
            radioButtonOptions[optionIndex].Checked = true;
        }

        internal void Populate(IList<BackupActionItem> options, string title)
        {
            // Clearing the list restarts indices at 0 and drops old buttons from unchecking and
            // tabbing; SuspendLayout batches the rebuild into one layout pass.
            radioButtonOptions.Clear();
            optionsLayoutPanel.SuspendLayout();
            optionsLayoutPanel.Controls.Clear();
            optionsLayoutPanel.RowStyles.Clear();

            // An empty or null list leaves the panel blank and returns before navTitlesValue,
            // selectedOptionValue or the focus cursor are touched.
            if (options == null || options.Count == 0)
            {
                optionsLayoutPanel.ResumeLayout();
                return;
            }

            navTitlesValue = options;
            // Rows are the title at 0, items at 1..Count and the footer at Count+1. The loop adds
            // Count+1 fixed 25-pixel rows, then one 100% row; for 3 items RowCount is 5, rows 0 to
            // 3 are 25 px and row 4 takes the remaining height.
            optionsLayoutPanel.RowCount = navTitlesValue.Count + 2;

            for (int i = 0; i <= navTitlesValue.Count; i++)
            {
                optionsLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 25f));
            }
            optionsLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

            optionsLayoutPanel.Controls.Add(CreateTitleLabel(title), 0, 0);

            // Item i goes to row i+1, below the title; creating item 0 checks it and so raises the
            // first selection event during this loop.
            for (int i = 0; i < navTitlesValue.Count; i++)
            {
                optionsLayoutPanel.Controls.Add(InitializeOptionControl(navTitlesValue[i], i), 0, i + 1);
            }

            // The footer absorbs the leftover height, keeping the option rows packed under the
            // title.
            optionsLayoutPanel.Controls.Add(CreateFooterPanel(), 0, navTitlesValue.Count + 1);
            optionsLayoutPanel.AutoScroll = true;
            optionsLayoutPanel.ResumeLayout();
            optionsLayoutPanel.PerformLayout();
            // Resets the tab cursor and focuses the first button, which is the item checked on
            // creation.
            initialSelectionValue = 0;
            ActiveControl = radioButtonOptions[initialSelectionValue];
        }

        /// <summary>
        /// Moves focus one button at a time and returns true while it stays inside the panel.
        /// Stepping past either end wraps the cursor and returns false, so focus leaves the panel.
        /// With 3 buttons and the cursor at 2, Tab gives 3, which resets it to 0 and returns false;
        /// Shift+Tab from 0 gives -1, which resets it to 2.
        /// </summary>
        protected override bool ProcessTabKey(bool forward)
        {
            if (forward)
            {
                initialSelectionValue++;
                if (initialSelectionValue >= radioButtonOptions.Count)
                {
                    initialSelectionValue = 0;
                    return false;
                }
            }
            else
            {
                initialSelectionValue--;
                if (initialSelectionValue < 0)
                {
                    initialSelectionValue = radioButtonOptions.Count - 1;
                    return false;
                }
            }

            ActiveControl = radioButtonOptions[initialSelectionValue];

            return true;
        }

        private static Control CreateTitleLabel(string text)
        {
            return new Label{ Dock = DockStyle.Fill,
                Location = new Point(0, 0),
                Visible = true,
                AutoSize=false,
                Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right,
                BackColor = SystemColors.Window,
                ForeColor = SystemColors.WindowText,
                TextAlign = ContentAlignment.TopLeft,
                Text=text,
                Name="titleLabel",
                Padding = new Padding(0,0,0,0)
            };
        }

        private static Control CreateFooterPanel()
        {
            return new Panel { Dock = DockStyle.Fill };
        }

        /// <summary>
        /// Wraps one item's button in its own row panel. The panel's Tag index lets
        /// PaintNavTitlePanel choose the highlight, and the button's Tag index tells
        /// OnNavTitleCheckedChanged which item was chosen.
        /// </summary>
        private Control InitializeOptionControl(BackupActionItem navTitle, int navTitleIndex)
        {
            // A right padding of 3 keeps the docked button off the strip where PaintNavTitlePanel
            // draws the divider at Right-3.
            Panel navTitlePanel = new Panel { Dock = DockStyle.Fill,
                                                    Padding = new Padding(0, 0, 3, 0),
                                                    Margin = new Padding(0, 0, 0, 0)
                                                  };

            navTitlePanel.Paint += PaintNavTitlePanel;
            navTitlePanel.Tag = navTitleIndex;

            // A transparent back colour lets the row panel's fill or gradient show behind the
            // text; TabIndex follows the item order.
            RadioButton nav = new RadioButton {
                                                  AutoSize = true,
                                                  Dock = DockStyle.Fill,
                                                  ForeColor = SystemColors.WindowText,
                                                  Location = new Point(0, 0),
                                                  TextAlign = ContentAlignment.MiddleLeft,
                                                  Padding = new Padding(5, 0, 0, 0),
                                                  Margin = new Padding(2, 0, 0, 0),
                                                  FlatStyle = FlatStyle.Standard,
                                                  UseCompatibleTextRendering = true,
                                                  BackColor = Color.Transparent,
                                                  Name = navTitle.Title,
                                                  Tag = navTitleIndex,
                                                  Text = navTitle.Title,
                                                  Font = navTitleFont,
                                                  AutoCheck = true,
                                                  TabIndex = navTitleIndex
                                              };
            nav.CheckedChanged += OnNavTitleCheckedChanged;

            // The button is added before Checked is set, so at index 0 the list holds only this
            // button. The handler's unchecking loop then does nothing and never reaches Parent,
            // which stays null until the button joins the panel below.
            radioButtonOptions.Add(nav);
            // Checking item 0 runs OnNavTitleCheckedChanged, which sets selectedOptionValue to 0
            // and raises the selection event.
            if (navTitleIndex == 0) nav.Checked = true;

            navTitlePanel.Controls.Add(nav);

            return navTitlePanel;
        }

        /// <summary>
        /// Acts only for the button that became checked. CheckedChanged also fires for buttons
        /// losing their check, and those calls return at once.
        /// </summary>
        private void OnNavTitleCheckedChanged(object sender, EventArgs e)
        {
            RadioButton selectedNavTitle = sender as RadioButton;

            if (selectedNavTitle == null || (!selectedNavTitle.Checked || performingCheckedChange))
            {
                return;
            }
            performingCheckedChange = true;

            // Refresh repaints the panel and its rows, so the highlight follows the new
            // selectedOptionValue before subscribers hear of the change.
            if (selectedNavTitle.Tag != null && selectedNavTitle.Tag is int)
            {
                selectedOptionValue = (int)(selectedNavTitle.Tag);

                Refresh();

                NavTitleHasChanged();
            }

            // Each button lives in its own panel, and Windows Forms only makes auto-checked radio
            // buttons exclusive among siblings of one container, so the others are unchecked here;
            // their CheckedChanged calls return early.
            foreach (RadioButton nav in radioButtonOptions)
            {
                if (nav != selectedNavTitle)
                {
                    nav.Checked = false;
                    selectedNavTitle.Parent.Refresh();
                }
            }
            performingCheckedChange = false;
        }

        /// <summary>
        /// Unselected rows get a plain window fill and the vertical divider at Right-3. The
        /// selected row gets a gradient and a top, left and bottom outline that ends at Right-3
        /// with no divider, so it reads as open toward the right.
        /// </summary>
        private void PaintNavTitlePanel(object sender, PaintEventArgs e)
        {
            e.Graphics.SetClip(e.ClipRectangle);

            Control c = (Control)sender;
            if (c.Tag != null && c.Tag is int)
            {
                int i = (int)(c.Tag);
                if (i != selectedOptionValue)
                {
                    e.Graphics.FillRectangle(SystemBrushes.Window, c.ClientRectangle);
                    e.Graphics.DrawLine(SystemPens.ActiveBorder, c.ClientRectangle.Right - 3, c.ClientRectangle.Top, c.ClientRectangle.Right - 3, c.ClientRectangle.Bottom);
                }
                else
                {
                    using (LinearGradientBrush fill = new LinearGradientBrush(c.ClientRectangle, ApplicationConfiguration.Colors.WhiteColor,
                                                                              ApplicationConfiguration.Colors.HighlightColor,
                                                                              LinearGradientMode.Horizontal))
                    {
                        Blend b = new Blend();
                        // Factors give the share of HighlightColor at each position: solid
                        // HighlightColor from the left edge to 30% of the width, then a fade to
                        // WhiteColor at the right edge. On a 200-pixel row, 0 to 60 is solid and
                        // 60 to 200 fades.
                        b.Factors = new[] { 1f, 1f, 0f };
                        b.Positions = new[] { 0f, 0.3f, 1f };
                        fill.Blend = b;

                        e.Graphics.FillRectangle(fill, c.ClientRectangle);
                    }

                    // Outline edges use Bottom - 1 because Rectangle.Bottom is one past the last
                    // pixel row.
                    e.Graphics.DrawLine(SystemPens.ActiveBorder, c.ClientRectangle.Left, c.ClientRectangle.Top,
                                        c.ClientRectangle.Right - 3, c.ClientRectangle.Top);
                    e.Graphics.DrawLine(SystemPens.ActiveBorder, c.ClientRectangle.Left, c.ClientRectangle.Top,
                                        c.ClientRectangle.Left, c.ClientRectangle.Bottom - 1);
                    e.Graphics.DrawLine(SystemPens.ActiveBorder, c.ClientRectangle.Left, c.ClientRectangle.Bottom - 1,
                                        c.ClientRectangle.Right - 3, c.ClientRectangle.Bottom - 1);
                }
            }
            e.Graphics.ResetClip();
        }

        /// <summary>
        /// Paints the whole table's window background and a divider 3 pixels in from its right
        /// edge, the same inset the row panels use. TableLayoutPanel derives from Panel, so the
        /// cast succeeds for the table this handler is attached to.
        /// </summary>
        private static void OptionsLayoutPanelOnPaint(object sender, PaintEventArgs e)
        {
            Panel p = sender as Panel;

            if (p == null)
            {
                return;
            }

            e.Graphics.SetClip(e.ClipRectangle);
            Rectangle rc = p.ClientRectangle;

            e.Graphics.FillRectangle(SystemBrushes.Window, rc);
            e.Graphics.DrawLine(SystemPens.ActiveBorder, rc.Right - 3, rc.Top, rc.Right - 3, rc.Bottom);
            e.Graphics.ResetClip();
        }

        /// <summary>
        /// Null when no list has been populated; otherwise selectedOptionValue must index
        /// navTitlesValue.
        /// </summary>
        private BackupActionItem GetOption()
        {
            return navTitlesValue == null ? null : navTitlesValue[selectedOptionValue];
        }

        /// <summary>
        /// Raised both from the check handler and from SelectItem's blank-panel path, carrying the
        /// selected item's Command.
        /// </summary>
        private void NavTitleHasChanged()
        {
            if (OptionChangedEvent != null)
            {
                OptionChangedEvent(this, new NavSelectionEventArgs(GetOption().Command));
            }
        }

        /// <summary>
        /// The component container is disposed only when present; base.Dispose then releases the
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer

        /// <summary>
        /// Designer layout is a one-column table with two 50% rows. Populate clears these row
        /// styles on every call, so they apply only until the first Populate.
        /// </summary>
        private void InitializeComponent()
        {
            this.optionsLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.SuspendLayout();
            // 
            // m_OptionsLayoutPanel
            // 
            this.optionsLayoutPanel.ColumnCount = 1;
            this.optionsLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.optionsLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.optionsLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.optionsLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.optionsLayoutPanel.Name = "m_OptionsLayoutPanel";
            this.optionsLayoutPanel.Padding = new System.Windows.Forms.Padding(5, 10, 0, 0);
            this.optionsLayoutPanel.RowCount = 2;
            this.optionsLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.optionsLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.optionsLayoutPanel.Size = new System.Drawing.Size(291, 381);
            this.optionsLayoutPanel.TabIndex = 1;
            // 
            // SyncWizardNavPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.optionsLayoutPanel);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SyncWizardNavPanel";
            this.Size = new System.Drawing.Size(291, 381);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Table hosting the title, option rows and footer; it is created in InitializeComponent
        /// and rebuilt by Populate.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel optionsLayoutPanel;

        #endregion
    }
}
