/*
 * Shows the wizard's navigation choices as a vertical stack of radio buttons, one per
 * NavigationObject. Selecting a button raises NavigationChanged with that object's Command.
 * InitializeNavigation must run first: it copies the list, builds and DPI-scales the buttons, and
 * checks the one whose Command equals the requested command. Tab and Shift+Tab move focus between
 * the buttons and pass focus out of the panel at either end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SqlServer.SharedGUI.Colors;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard
{
    internal sealed class SyncWizardNavPanel : UserControl
    {
        /// <summary>
        /// Index into m_RadioButtons of the button that Tab navigation focuses.
        /// </summary>
        private int m_ActiveRadioButtonControl;
        /// <summary>
        /// Re-entrancy guard so that unchecking sibling buttons does not re-run the selection
        /// logic.
        /// </summary>
        private bool m_InEvent;
        private IList<NavigationObject> m_NavObjs;
        /// <summary>
        /// Index into m_NavObjs of the selected entry, taken from the checked button's Tag.
        /// </summary>
        private int m_SelectedIndex;
        private System.ComponentModel.IContainer components;
        private Panel m_BluePanel;
        private TableLayoutPanel m_CenteringLayout;
        private FlowLayoutPanel m_OptionsLayout;
        private readonly List<System.Windows.Forms.RadioButton> m_RadioButtons = new List<System.Windows.Forms.RadioButton>();

        public SyncWizardNavPanel()
        {
            InitializeComponent();
            SyncWizardColors.SkinNavPanel(m_BluePanel);
            m_CenteringLayout.BackColor = m_BluePanel.BackColor;
        }

        /// <summary>
        /// Returning false at either end hands the Tab key to the form. For example, with 3 buttons
        /// and index 2, a forward Tab makes it 3, which is at least 3, so the index resets to 0 and
        /// focus leaves the panel.
        /// </summary>
        protected override bool ProcessTabKey(bool forward)
        {
            if (forward)
            {
                ++m_ActiveRadioButtonControl;
                if (m_ActiveRadioButtonControl >= m_RadioButtons.Count)
                {
                    m_ActiveRadioButtonControl = 0;
                    return false;
                }
            }
            else
            {
                --m_ActiveRadioButtonControl;
                if (m_ActiveRadioButtonControl < 0)
                {
                    m_ActiveRadioButtonControl = m_RadioButtons.Count - 1;
                    return false;
                }
            }

            ActiveControl = m_RadioButtons[m_ActiveRadioButtonControl];
            return true;
        }

        public event EventHandler<NavigationChangedEvent> NavigationChanged;

        /// <summary>
        /// On null or empty input only the button list is cleared, and the existing controls and
        /// m_NavObjs stay as they were.
        /// </summary>
        internal void InitializeNavigation(IList<NavigationObject> navObjs, object selectedCommand)
        {
            m_RadioButtons.Clear();
            if (navObjs == null || navObjs.Count == 0)
            {
                return;
            }
            // The copy keeps later changes to the caller's list from shifting the indices stored
            // in the buttons' Tags.
            m_NavObjs = navObjs.ToArray();
            m_ActiveRadioButtonControl = 0;
            m_SelectedIndex = 0;
            m_OptionsLayout.SuspendLayout();
            var oldControls = m_OptionsLayout.Controls.Cast<System.Windows.Forms.Control>().ToArray();
            m_OptionsLayout.Controls.Clear();
            foreach (var oldControl in oldControls)
            {
                oldControl.Dispose();
            }
            for (var i = 0; i < navObjs.Count; ++i)
            {
                var navObj = navObjs[i];
                var c = GetNavigationControl(navObj, i, selectedCommand);

                // Scales each button by the first ContainerControl ancestor's auto-scale
                // dimensions against a 6x13 base. For example, 12x26 gives a factor of 2, so the
                // 500x25 button becomes 1000x50. With no such ancestor, no scaling is done.
                for (var x = Parent; x != null; x = x.Parent)
                {
                    var container = x as ContainerControl;
                    if (container != null)
                    {
                        var scale = new System.Drawing.SizeF(container.CurrentAutoScaleDimensions.Width / 6f, container.CurrentAutoScaleDimensions.Height / 13f);
                        c.Scale(scale);
                        break;
                    }
                }
                m_OptionsLayout.Controls.Add(c);
            }
            m_OptionsLayout.ResumeLayout(true);
            // Focuses the button whose Command matched selectedCommand. If none matched, the first
            // button is focused.
            ActiveControl = m_RadioButtons[m_ActiveRadioButtonControl];
            // When no command matched, no button is checked but m_SelectedIndex is still 0, so the
            // event reports the first object's Command.
            FireNavigationChangedEvent();
        }

        /// <summary>
        /// The handler is attached before Checked is set. A matching button therefore already runs
        /// ObjectRadioButton_CheckedChanged here, which records the index and raises
        /// NavigationChanged once before InitializeNavigation raises it again. Equals(object,
        /// object) also treats two null commands as a match.
        /// </summary>
        private System.Windows.Forms.Control GetNavigationControl(NavigationObject obj, int index, object selectedCommand)
        {
            var r = new System.Windows.Forms.RadioButton
            {
                Size = new System.Drawing.Size(500, 25),
                AutoSize = false,
                ForeColor = System.Drawing.SystemColors.WindowText,
                Location = new System.Drawing.Point(0, 0),
                TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
                FlatStyle = FlatStyle.Standard,
                BackColor = System.Drawing.Color.Transparent,
                Name = obj.Title,
                Tag = index,
                Text = obj.Title,
                Font = Honeycomb.Winforms.Drawing.HoneycombFonts.NormalFont,
                AutoCheck = true,
                TabIndex = index,
                Margin = new Padding(0),
                Padding = new Padding(0)
            };
            r.CheckedChanged += ObjectRadioButton_CheckedChanged;
            m_RadioButtons.Add(r);
            if (Equals(obj.Command, selectedCommand))
            {
                m_ActiveRadioButtonControl = index;
                r.Checked = true;
            }
            return r;
        }

        /// <summary>
        /// Ignores unchecking events and nested calls. Only a newly checked button updates the
        /// selection, raises the event, and then unchecks every other button by hand.
        /// </summary>
        private void ObjectRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            var radioButton = sender as System.Windows.Forms.RadioButton;
            if (radioButton == null || !radioButton.Checked || m_InEvent)
            {
                return;
            }
            m_InEvent = true;
            if (radioButton.Tag is int)
            {
                m_SelectedIndex = (int)radioButton.Tag;
                Refresh();
                FireNavigationChangedEvent();
            }
            foreach (var o in m_RadioButtons)
            {
                if (!ReferenceEquals(o, radioButton))
                {
                    o.Checked = false;
                    if(radioButton.Parent != null) 
                        radioButton.Parent.Refresh();
                }
            }
            m_InEvent = false;
        }

        /// <summary>
        /// Both callers run only after InitializeNavigation has set m_NavObjs.
        /// </summary>
        private NavigationObject GetCurrentlySelectedCommand()
        {
            return m_NavObjs?[m_SelectedIndex];
        }

        private void FireNavigationChangedEvent()
        {
            NavigationChanged?.Invoke(this, new NavigationChangedEvent(GetCurrentlySelectedCommand().Command));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The blue panel fills the control inside a 15px padding. A one-cell table holds the
        /// options flow panel, which is anchored only to the left, so it stays vertically centred
        /// as it grows.
        /// </summary>
        private void InitializeComponent()
        {
            m_BluePanel = new Panel();
            m_CenteringLayout = new TableLayoutPanel();
            m_OptionsLayout = new FlowLayoutPanel();
            m_BluePanel.SuspendLayout();
            m_CenteringLayout.SuspendLayout();
            SuspendLayout();
            // 
            // m_BluePanel
            // 
            m_BluePanel.BackColor = System.Drawing.Color.FromArgb(216, 231, 249);
            m_BluePanel.Controls.Add(m_CenteringLayout);
            m_BluePanel.Dock = DockStyle.Fill;
            m_BluePanel.Location = new System.Drawing.Point(15, 15);
            m_BluePanel.Margin = new Padding(15);
            m_BluePanel.Name = "m_BluePanel";
            m_BluePanel.Size = new System.Drawing.Size(681, 70);
            m_BluePanel.TabIndex = 0;
            // 
            // m_CenteringLayout
            // 
            m_CenteringLayout.ColumnCount = 1;
            m_CenteringLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            m_CenteringLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20f));
            m_CenteringLayout.Controls.Add(m_OptionsLayout, 0, 0);
            m_CenteringLayout.Dock = DockStyle.Fill;
            m_CenteringLayout.Location = new System.Drawing.Point(0, 0);
            m_CenteringLayout.Margin = new Padding(0);
            m_CenteringLayout.Name = "m_CenteringLayout";
            m_CenteringLayout.Padding = new Padding(10, 0, 10, 0);
            m_CenteringLayout.RowCount = 1;
            m_CenteringLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            m_CenteringLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 70f));
            m_CenteringLayout.Size = new System.Drawing.Size(681, 70);
            m_CenteringLayout.TabIndex = 0;
            // 
            // m_OptionsLayout
            // 
            m_OptionsLayout.Anchor = AnchorStyles.Left;
            m_OptionsLayout.AutoSize = true;
            m_OptionsLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            m_OptionsLayout.FlowDirection = FlowDirection.TopDown;
            m_OptionsLayout.Location = new System.Drawing.Point(10, 35);
            m_OptionsLayout.Margin = new Padding(0);
            m_OptionsLayout.Name = "m_OptionsLayout";
            m_OptionsLayout.Size = new System.Drawing.Size(0, 0);
            m_OptionsLayout.TabIndex = 0;
            // 
            // SyncWizardNavPanel
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(m_BluePanel);
            Font = new System.Drawing.Font("Segoe UI", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Margin = new Padding(0);
            Name = "SyncWizardNavPanel";
            Padding = new Padding(15);
            Size = new System.Drawing.Size(711, 100);
            m_BluePanel.ResumeLayout(false);
            m_CenteringLayout.ResumeLayout(false);
            m_CenteringLayout.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Carries the Command of the newly selected NavigationObject to NavigationChanged
        /// subscribers.
        /// </summary>
        internal class NavigationChangedEvent : EventArgs
        {
            internal NavigationChangedEvent(object command)
            {
                Command = command;
            }

            internal object Command { get; }
        }
    }
}
