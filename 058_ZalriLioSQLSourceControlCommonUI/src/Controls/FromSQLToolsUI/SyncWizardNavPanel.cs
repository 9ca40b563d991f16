/*
 * Builds a vertical wizard navigation list in a table layout panel: a bold title row, one row per
 * navigation object holding a radio button and an optional grey tagline, and a filler row.
 * Checking a button records its index, repaints, and raises NavigationChanged with the matching
 * navigation object. The other buttons are then unchecked by hand, with a flag guarding against
 * re-entry. Each row panel paints an open-sided tab when selected, or a window fill with a right
 * border otherwise. InitializeNavigation must run before SelectedIndex is set, because the setter
 * indexes the button list it fills.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Shared.Controls.Utils;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.FromSQLToolsUI
{
    internal partial class SyncWizardNavPanel : UserControl
    {
        /// <summary>
        /// Shared by every radio button. The disposal loop in InitializeNavigation only disposes
        /// the title label's font, so this one stays alive across rebuilds.
        /// </summary>
        private static readonly Font s_NavFont = new Font("Segoe UI", 9.0f);
        internal event EventHandler<SrcLocationControlChangedEvent> NavigationChanged;
        private readonly List<RadioButton> m_RadioButtons = new List<RadioButton>();
        private IList<ISrcLocationControl> m_NavObjs;
        /// <summary>
        /// Base row height in pixels before DPI scaling. Each navigation row adds 13 per tagline
        /// line, so 2 lines give 25 + 26 = 51 before scaling.
        /// </summary>
        private const float RowHeight = 25f;
        /// <summary>
        /// Index into m_NavObjs of the checked button. The row panel whose Tag equals this index
        /// draws the selected look.
        /// </summary>
        private int m_SelectedIndex = 0;
        /// <summary>
        /// Position in m_RadioButtons that holds focus for the custom Tab handling. It is tracked
        /// separately from m_SelectedIndex.
        /// </summary>
        private int m_ActiveRadioButtonControl = 0;
        private bool m_InEvent = false;

        public SyncWizardNavPanel()
        {
            InitializeComponent();
            m_OptionsLayoutPanel.Paint += OptionsLayoutPanelPaint;
        }

        internal int SelectedIndex
        {
            // Checking the button runs ObjectRadioButtonCheckedChanged, which raises
            // NavigationChanged. A value outside 0 to count-1 throws ArgumentOutOfRangeException.
            set { m_RadioButtons[value].Checked = true; }
        }

        internal void InitializeNavigation(IList<ISrcLocationControl> navObjs, string title)
        {
            // Old controls are copied to a list before Clear so they can still be disposed after
            // they are removed from the panel.
            m_RadioButtons.Clear();
            //Suspend layout for speed. It will produce incorrect results if the margins etc. are left in an invalid state
            m_OptionsLayoutPanel.SuspendLayout();
            var oldControls = new List<Control>();
            foreach (Control oldControl in m_OptionsLayoutPanel.Controls)
                oldControls.Add(oldControl);
            m_OptionsLayoutPanel.Controls.Clear();
            foreach (var oldControl in oldControls)
            {
                // The title label's font is created on every call in GetTitleControl. It is read
                // before Dispose and disposed after it.
                var titleFont = oldControl.Name == "titleLabel" ? oldControl.Font : null;
                oldControl.Dispose();
                titleFont?.Dispose();
            }
            m_OptionsLayoutPanel.RowStyles.Clear();

            // With no navigation objects the panel stays empty and m_NavObjs keeps whatever it
            // held before.
            if (navObjs == null || navObjs.Count == 0)
            {
                m_OptionsLayoutPanel.ResumeLayout();
                return;
            }

            m_NavObjs = navObjs;
            // One title row, one row per object and one filler row, so three objects give a
            // RowCount of 5.
            m_OptionsLayoutPanel.RowCount = m_NavObjs.Count + 2;
            // The title row uses the unscaled base height, while the navigation rows below are
            // DPI-scaled.
            m_OptionsLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, RowHeight));
            foreach (var navObj in m_NavObjs)
            {
                m_OptionsLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, DrawingUtils.ScaleForDpi(RowHeight
                    + navObj.WizardDisplayDetails.NumberOfLinesToShowTagLineOn * 13 /*h2's label height*/)));
            }
            // The filler row takes the remaining height, so the rows above keep their fixed
            // heights.
            m_OptionsLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            var controlIndex = 0;
            m_OptionsLayoutPanel.Controls.Add(GetTitleControl(title), 0, 0);
            controlIndex = 1;
            for (var index = 0; index < m_NavObjs.Count; index++)
            {
                var o = m_NavObjs[index];
                // GetNavigationControl checks the first button while building. m_NavObjs is
                // already set at that point, so NavigationChanged fires for index 0 during this
                // loop.
                m_OptionsLayoutPanel.Controls.Add(GetNavigationControl(o.WizardDisplayDetails, index), 0, controlIndex++);
            }
            m_OptionsLayoutPanel.Controls.Add(GetBlankControl(), 0, controlIndex);
            m_OptionsLayoutPanel.AutoScroll = true;
            m_OptionsLayoutPanel.ResumeLayout();
            m_OptionsLayoutPanel.PerformLayout();

            m_ActiveRadioButtonControl = 0;
            // Focus goes to the first button, and the Tab position is reset to match it.
            ActiveControl = m_RadioButtons[m_ActiveRadioButtonControl];
        }

        /// <summary>
        /// Moves focus between the radio buttons itself. Stepping past either end wraps the
        /// position and returns false so focus can leave the panel. For example, with 3 buttons at
        /// position 2, a forward Tab makes 3, wraps to 0 and returns false.
        /// </summary>
        protected override bool ProcessTabKey(bool forward)
        {
            if (forward)
            {
                m_ActiveRadioButtonControl++;
                if (m_ActiveRadioButtonControl >= m_RadioButtons.Count)
                {
                    m_ActiveRadioButtonControl = 0;
                    return false;
                }
            }
            else
            {
                m_ActiveRadioButtonControl--;
                if (m_ActiveRadioButtonControl < 0)
                {
                    m_ActiveRadioButtonControl = m_RadioButtons.Count - 1;
                    return false;
                }
            }
            ActiveControl = m_RadioButtons[m_ActiveRadioButtonControl];
            return true;
        }

        private static Control GetTitleControl(string title)
        {
            return new Label
            {
                Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0),
                Dock = DockStyle.Fill,
                Location = new Point(0, 0),
                Visible = true,
                AutoSize = false,
                Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                BackColor = SystemColors.Window,
                ForeColor = SystemColors.WindowText,
                TextAlign = ContentAlignment.TopLeft,
                Text = title,
                Name = "titleLabel",
                Padding = new Padding(0, 0, 0, 0)
            };
        }

        private static Control GetBlankControl()
        {
            return new Panel { Dock = DockStyle.Fill };
        }

        /// <summary>
        /// Each row is a panel tagged with its index. It holds the radio button docked at the top
        /// and, when there is a tagline, a label docked at the bottom that is 13 pixels per line
        /// plus 8 before scaling.
        /// </summary>
        private Control GetNavigationControl(WizardDisplayDetails obj, int index)
        {
            var panel = new Panel
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(0, 0, DrawingUtils.ScaleForDpi(3), 0),
                Margin = new Padding(0, 0, 0, 0)
            };
            panel.Paint += BackgroundPanelPaint;
            panel.Tag = index;
            var objectRadioButton = new RadioButton
            {
                AutoSize = true,
                Dock = DockStyle.Top,
                Enabled = obj.Enabled,
                ForeColor = SystemColors.WindowText,
                Location = new Point(0, 0),
                TextAlign = ContentAlignment.MiddleLeft,
                Padding = new Padding(DrawingUtils.ScaleForDpi(5), 0, 0, 0),
                Margin = new Padding(DrawingUtils.ScaleForDpi(2), 0, 0, 0),
                FlatStyle = FlatStyle.Standard,
                BackColor = Color.Transparent,
                Name = obj.Title,
                Tag = index,
                Text = obj.Title,
                Font = s_NavFont,
                AutoCheck = true,
                TabIndex = index,
                Cursor = Cursors.Hand
            };
            objectRadioButton.CheckedChanged += ObjectRadioButtonCheckedChanged;
            m_RadioButtons.Add(objectRadioButton);
            if (index == 0)
                objectRadioButton.Checked = true;
            panel.Controls.Add(objectRadioButton);

            if (obj.Tagline != null)
            {
                var tag = new Label
                {
                    AutoEllipsis = true,
                    BackColor = Color.Transparent,
                    Dock = DockStyle.Bottom,
                    ForeColor = SystemColors.GrayText,
                    Name = obj.Title,
                    Padding = new Padding(DrawingUtils.ScaleForDpi(24), 0, 0, 0),
                    Size = new Size(54, DrawingUtils.ScaleForDpi(obj.NumberOfLinesToShowTagLineOn * 13 /*h2's label height*/ + 8)),
                    Text = obj.Tagline
                };
                // Clicking the tagline checks its button, but only when the button is enabled.
                tag.Click += (sender, e) =>
                {
                    if (objectRadioButton.Enabled)
                        objectRadioButton.Checked = true;
                };
                panel.Controls.Add(tag);
            }

            return panel;
        }

        /// <summary>
        /// Each button sits in its own panel, so WinForms' automatic unchecking of sibling radio
        /// buttons does not apply and this handler unchecks the others itself. Those unchecks
        /// re-enter here with Checked false and return at once, and m_InEvent guards any other
        /// re-entry.
        /// </summary>
        private void ObjectRadioButtonCheckedChanged(object sender, EventArgs e)
        {
            if ((sender is RadioButton radioButton) && radioButton.Checked)
            {
                //stop reentrancy, apparently a little common in this update function
                if (!m_InEvent)
                {
                    m_InEvent = true;
                    if (radioButton.Tag is int)
                    {
                        m_SelectedIndex = (int) radioButton.Tag;

                        Refresh();
                        FireNavigationChangedEvent();
                    }
                    //time to update our other radio buttons
                    foreach (var p in m_RadioButtons)
                    {
                        if (p != radioButton)
                        {
                            p.Checked = false;
                            radioButton.Parent.Refresh();
                        }
                    }
                    m_InEvent = false;
                }
            }
        }

        private void BackgroundPanelPaint(object sender, PaintEventArgs e)
        {
            e.Graphics.SetClip(e.ClipRectangle);
            var panel = (Control) sender;
            if (panel.Tag is int)
            {
                if ((int) panel.Tag == m_SelectedIndex)
                {
                    //this is the selected control
                    e.Graphics.DrawLine(SystemPens.ActiveBorder, panel.ClientRectangle.Left, panel.ClientRectangle.Top,
                                        panel.ClientRectangle.Right - 3, panel.ClientRectangle.Top);
                    e.Graphics.DrawLine(SystemPens.ActiveBorder, panel.ClientRectangle.Left, panel.ClientRectangle.Top,
                                        panel.ClientRectangle.Left, panel.ClientRectangle.Bottom - 1);
                    e.Graphics.DrawLine(SystemPens.ActiveBorder, panel.ClientRectangle.Left,
                                        panel.ClientRectangle.Bottom - 1, panel.ClientRectangle.Right - 3,
                                        panel.ClientRectangle.Bottom - 1);
                }
                else
                {
                    e.Graphics.FillRectangle(SystemBrushes.Window, panel.ClientRectangle);
                    e.Graphics.DrawLine(SystemPens.ActiveBorder, panel.ClientRectangle.Right - 3, panel.ClientRectangle.Top,
                                        panel.ClientRectangle.Right - 3, panel.ClientRectangle.Bottom);
                }
            }
            e.Graphics.ResetClip();
        }

        /// <summary>
        /// Fills the whole layout panel and draws the same right-hand line, so the border continues
        /// through the title and filler rows.
        /// </summary>
        private static void OptionsLayoutPanelPaint(object sender, PaintEventArgs e)
        {
            var panel = sender as Panel;
            if (panel == null)
                return;
            e.Graphics.SetClip(e.ClipRectangle);
            var clientRect = panel.ClientRectangle;
            e.Graphics.FillRectangle(SystemBrushes.Window, clientRect);

            e.Graphics.DrawLine(SystemPens.ActiveBorder, clientRect.Right - 3, clientRect.Top, clientRect.Right - 3,
                                clientRect.Bottom);
            e.Graphics.ResetClip();
        }

        private void FireNavigationChangedEvent()
        {
            // m_SelectedIndex comes from the button Tag, which is the button's position in
            // m_NavObjs.
            var newNodeArgs = new SrcLocationControlChangedEvent(m_NavObjs[m_SelectedIndex]);
            NavigationChanged?.Invoke(this, newNodeArgs);
        }
    }

    /// <summary>
    /// Display data for one navigation row. Only Enabled can change after construction, and
    /// GetNavigationControl reads it when it builds the row.
    /// </summary>
    internal sealed class WizardDisplayDetails
    {
        internal string Title { get; }
        internal string Tagline { get; }
        internal int NumberOfLinesToShowTagLineOn { get; }

        internal bool Enabled
        {
            get;
            set;
        }

        /// <summary>
        /// A title-only row has no tagline and zero tagline lines, so its row height is just the
        /// scaled base height.
        /// </summary>
        internal WizardDisplayDetails(string title) : this(title, null, 0)
        {
        }

        internal WizardDisplayDetails(string title, string tagline, int numberOfLinesToShowTagLineOn)
        {
            Title = title;
            Tagline = tagline;
            NumberOfLinesToShowTagLineOn = numberOfLinesToShowTagLineOn;
            Enabled = true;
        }
    }
}
