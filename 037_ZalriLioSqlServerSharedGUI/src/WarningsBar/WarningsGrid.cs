/*
 * WinForms control that stacks a warnings title bar above one panel per warning in a single-column
 * TableLayoutPanel, with a thin 3D separator before each panel. The title bar is forced to show
 * its buttons and warning count. Its Dismissed, Docked and UnDocked events are re-raised as this
 * control's own events, so owners subscribe here. The control's height sums the bar, every panel
 * and every separator, while its width follows the last panel plus 12 pixels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.WarningsBar
{
    public class WarningsGrid : UserControl
    {
        private readonly WarningsBar m_WarningsTitleBar;

        /// <summary>
        /// Builds a WarningsBar over the same warnings and delegates to the main constructor, so
        /// the sequence is enumerated by both the bar and the loop below.
        /// </summary>
        public WarningsGrid(IEnumerable<Warning> warningsToDisplay) : this(warningsToDisplay, new WarningsBar(warningsToDisplay, true, true, true)) {}

        public WarningsGrid(IEnumerable<Warning> warningsToDisplay, WarningsBar warningsBar)
        {
            if (warningsToDisplay == null)
            {
                // The null check comes before any control is created, so a bad argument leaves
                // nothing half-built.
                throw new ArgumentNullException("warningsToDisplay");
            }

            InitializeComponent();

            AutoScroll = true;
            AutoSize = true;

            var layoutPanel = new TableLayoutPanel
                {
                    Anchor = AnchorStyles.Left | AnchorStyles.Top,
                    DockPadding = {All = 0},
                    AutoSize = true
                };

            // Create the component
            m_WarningsTitleBar = warningsBar;
            // These settings override the flags the supplied bar was built with; for example,
            // IsSummary is always false here.
            m_WarningsTitleBar.ShowButtons = true;
            m_WarningsTitleBar.ShowNumberOfWarnings = true;
            m_WarningsTitleBar.IsSummary = false;
            m_WarningsTitleBar.AutoSize = true;
            m_WarningsTitleBar.Dock = DockStyle.Fill;
            m_WarningsTitleBar.Name = "m_WarningsTitleBar";
            m_WarningsTitleBar.Size = new Size(663, 35);
            m_WarningsTitleBar.TabIndex = 0;
            // The bar occupies column 0, row 0, so the warning rows start at 1.
            layoutPanel.Controls.Add(m_WarningsTitleBar, 0, 0);
            m_WarningsTitleBar.DockPadding.All = 0;
            m_WarningsTitleBar.Padding = new Padding(0);
            m_WarningsTitleBar.Margin = new Padding(0);
            m_WarningsTitleBar.BorderStyle = BorderStyle.None;

            Controls.Add(layoutPanel);
            // The size starts from the bar alone and grows in the loop below.
            Height = m_WarningsTitleBar.Height;
            Width = m_WarningsTitleBar.Width;

            // Wire up the events
            m_WarningsTitleBar.Dismissed += delegate
                                                {
                                                    // Copying the event to a local before the null test
                                                    // means an unsubscribe between the test and the call
                                                    // cannot cause a null invocation.
                                                    var dismissedEvent = Dismissed;

                                                    if(dismissedEvent != null )
                                                    {
                                                        dismissedEvent();
                                                    }
                                                };
            m_WarningsTitleBar.Docked += delegate
                                             {
                                                 var dockedEvent = Docked;
                                                 if(dockedEvent != null)
                                                 {
                                                     dockedEvent();
                                                 }
                                             };
            m_WarningsTitleBar.UnDocked += delegate
                                               {
                                                   var undockedEvent = UnDocked;
                                                   if (undockedEvent != null)
                                                   {
                                                       undockedEvent();
                                                   }
                                               };
            // Each warning takes two rows, the separator and then its panel. The first warning
            // uses rows 1 and 2, and the second uses rows 3 and 4.
            var posCounter = 1;
            // Then add a separator and a panel for each warning
            foreach (var warning in warningsToDisplay)
            {
                var w = new WarningPanel(warning);
                
                w.Dock = DockStyle.Fill;

                var seperator = CreateSeperator();
                layoutPanel.Controls.Add(seperator, 0, posCounter++);
                layoutPanel.Controls.Add(w, 0, posCounter++);

                Height += w.Height;
                Height += seperator.Height;
                // Width is overwritten on each pass, so it ends as the last panel's width plus 12.
                // With no warnings, it stays at the bar's width.
                Width = w.Width + 12;
            }
        }

        public event Action Dismissed;
        public event Action Docked;
        public event Action UnDocked;

        /// <summary>
        /// Builds a 2-pixel-high label that keeps its height because AutoSize is off, and draws it
        /// as a sunken line across its cell.
        /// </summary>
        private static Label CreateSeperator()
        {
            return new Label()
                       {
                           AutoSize = false,
                           Height = 2,
                           BorderStyle = BorderStyle.Fixed3D,
                           Dock = DockStyle.Fill
                       };
        }

        /// <summary>
        /// The designer container is disposed only on explicit disposal, before the base class
        /// releases the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Applies the design-time defaults; the constructor sets AutoScroll and AutoSize again
        /// after calling it.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // WarningsGrid
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            AutoSize = true;
            Margin = new Padding(0);
            Name = "WarningsGrid";
            this.Size = new System.Drawing.Size(646, 35);
            ResumeLayout(false);

        }

        private IContainer components;
    }
}
