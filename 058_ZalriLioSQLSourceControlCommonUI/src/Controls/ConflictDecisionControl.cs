/*
 * Lets the user pick one resolution for a set of conflicted differences: keep mine, take theirs or
 * merge, or shows a banner when the set is empty. The ConflictedDifferences setter stores the
 * list, and LoadContents applies it once the Load event has fired. LoadContents derives a shared
 * resolution and sets the radio buttons under the m_IgnoreResolutionChanges guard, so the
 * CheckedChanged handlers only adjust which diff pane is obscured. A user click writes the chosen
 * resolution into every difference, and Merge runs a merge tool and asks for a change-set refresh.
 * Flash briefly recolours the background until the timer ticks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.CommonUI.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Merge;
using ZalriLio.SQLSourceControl.Engine.Diff.Interfaces;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.ObjectDifferencePane;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    internal partial class ConflictDecisionControl : UserControl
    {
        /// <summary>
        /// Null until the setter runs; LoadContents does nothing while it is null.
        /// </summary>
        IList<IConflictedDifference> m_ConflictedDifferences;

        readonly ObjectDifferenceViewer m_DifferenceViewer;

        readonly UIOptions m_UiOptions;

        /// <summary>
        /// True only while LoadContents sets the radio buttons, so the handlers do not write those
        /// programmatic changes back into the differences.
        /// </summary>
        bool m_IgnoreResolutionChanges;

        static readonly Color s_FlashColor = Color.FromArgb(255, 204, 102);
        /// <summary>
        /// Matches the BackColor set in InitializeComponent, so FlashTimerTick restores the
        /// designed colour.
        /// </summary>
        static readonly Color s_DefaultColor = Color.FromArgb(255, 255, 192);
        /// <summary>
        /// Set by the Load handler; before that, assigning ConflictedDifferences only stores the
        /// list.
        /// </summary>
        bool m_Loaded;
        readonly Merging m_Merging;
        readonly IEventAggregator m_EventAggregator;

        /// <summary>
        /// InitializeComponent must run before LayoutBannerContent, which reads the sizes of the
        /// designer controls.
        /// </summary>
        internal ConflictDecisionControl(
            ObjectDifferenceViewer differenceViewer,
            UIOptions uiOptions,
            IDatabaseViewController viewController,
            IEventAggregator eventAggregator)
        {
            m_DifferenceViewer = differenceViewer;
            m_UiOptions = uiOptions;
            InitializeComponent();
            LayoutBannerContent();
            m_Merging = new Merging(viewController, new MergeToolFactory(new MergeToolFinder()));
            m_EventAggregator = eventAggregator;
        }

        public IList<IConflictedDifference> ConflictedDifferences
        {
            set
            {
                m_ConflictedDifferences = value;
                if (m_Loaded)
                    LoadContents();
            }
        }

        void ConflictDecisionControlLoad(object sender, EventArgs e)
        {
            m_Loaded = true;
            LoadContents();
        }

        /// <summary>
        /// An empty list shows only the banner, and a non-empty list shows only the resolution
        /// panel.
        /// </summary>
        void LoadContents()
        {
            if (m_ConflictedDifferences == null)
                return;

            m_ConflictToResolve.Text = UiStrings.ConflictDecisionHeadingText;
            conflictResolutionPanel.Visible = (m_ConflictedDifferences.Count != 0);
            m_BannerPanel.Visible = (m_ConflictedDifferences.Count == 0);
            m_Merge.Text = UiStrings.ConflictDecisionMergeRadio;

            // Merge is enabled only for a single difference; several differences get the plural
            // radio texts.
            if (m_ConflictedDifferences.Count == 1)
            {
                m_KeepMine.Text = UiStrings.ConflictDecisionKeepMineRadio;
                m_TakeSourceControl.Text = UiStrings.ConflictDecisionTakeSourceControlRadio;
                m_Merge.Enabled = true;
            }
            else
            {
                m_KeepMine.Text = UiStrings.ConflictDecisionMultipleKeepMineRadio;
                m_TakeSourceControl.Text = UiStrings.ConflictDecisionMultipleTakeSourceControlRadio;
                m_Merge.Enabled = false;
            }

            // Finds the common resolution: [KeepMine, KeepMine] gives KeepMine, [KeepMine,
            // TakeSource] gives None, any None entry gives None, and an empty list stays None.
            var resolution = ConflictResolution.None;
            // if no conflicts are selected, then accept that none are resolved
            var initialValue = true;
            foreach (var diff in m_ConflictedDifferences)
            {
                if (diff.ConflictResolution == ConflictResolution.None)
                {
                    resolution = ConflictResolution.None;
                    break;
                }

                if (initialValue)
                {
                    resolution = diff.ConflictResolution;
                    initialValue = false;
                    continue;
                }

                if (resolution != diff.ConflictResolution)
                {
                    resolution = ConflictResolution.None;
                    break;
                }
            }

            m_IgnoreResolutionChanges = true;
            switch (resolution)
            {
                // Both panes are unobscured here; in the other cases the CheckedChanged handler
                // sets the obscuring when Checked actually changes.
                case ConflictResolution.None:
                    m_KeepMine.Checked = false;
                    m_TakeSourceControl.Checked = false;
                    m_DifferenceViewer.LeftObscured = false;
                    m_DifferenceViewer.RightObscured = false;
                    break;
                case ConflictResolution.KeepMine:
                    m_KeepMine.Checked = true;
                    break;
                case ConflictResolution.TakeSource:
                    m_TakeSourceControl.Checked = true;
                    break;
                default:
                    throw new InvalidOperationException(string.Format("Unrecognised ConflictResolution {0} encountered", resolution));
            }
            m_IgnoreResolutionChanges = false;

            // The option is set before the help is shown, so it appears at most once while that
            // option stays set.
            if (!m_UiOptions.PostConflictInteractiveHelpShown)
            {
                m_UiOptions.PostConflictInteractiveHelpShown = true;
                HoneycombHelpSystem.ShowModelessInteractiveHelp(conflictResolutionHelpAnchor,"SOC_IH_ConflictDecisionControl", true);
            }

            // Recentres the banner labels after their texts and visibility may have changed.
            ConflictDecisionControlResize(null, new EventArgs());
        }

        void ConflictDecisionControlResize(object sender, EventArgs e)
        {
            // Centres each label: a 771-pixel client width and a 311-pixel header give Left = (771
            // - 311) / 2 = 230.
            m_BannerHeader.Left = (ClientRectangle.Width - m_BannerHeader.Width) / 2;
            m_BannerText.Left = (ClientRectangle.Width - m_BannerText.Width) / 2;
        }

        void KeepMineCheckedChanged(object sender, EventArgs e)
        {
            ErrorDialog.Reporter.DoWithLogging("m_KeepMine_CheckChanged",
                () =>
                {
                    // Only the newly checked button acts; the radio button that becomes unchecked
                    // does nothing.
                    if (m_KeepMine.Checked)
                    {
                        if (!m_IgnoreResolutionChanges)
                            SetConflictResolution(ConflictResolution.KeepMine);
                        m_DifferenceViewer.LeftObscured = false;
                        m_DifferenceViewer.RightObscured = true;
                    }
                });
        }

        void TakeSourceControlCheckedChanged(object sender, EventArgs e)
        {
            ErrorDialog.Reporter.DoWithLogging("m_TakeSourceControl_CheckChanged",
                () =>
                {
                    if (m_TakeSourceControl.Checked)
                    {
                        if (!m_IgnoreResolutionChanges)
                            SetConflictResolution(ConflictResolution.TakeSource);
                        m_DifferenceViewer.LeftObscured = true;
                        m_DifferenceViewer.RightObscured = false;
                    }
                });
        }

        void MergeClicked(object sender, EventArgs e)
        {
            var userPerformedMerge = false;
            ErrorDialog.Reporter.DoWithLogging("m_Merge_CheckClicked",
                () =>
                {
                    if (m_IgnoreResolutionChanges)
                        return;

                    // The || short-circuits, so after one DoMerge returns true, the remaining
                    // differences are not merged.
                    foreach (var diff in m_ConflictedDifferences)
                        userPerformedMerge = userPerformedMerge || m_Merging.DoMerge(diff);

                    // A completed merge checks Keep mine, which through its handler marks the
                    // differences KeepMine and obscures the right pane; otherwise Keep mine is
                    // cleared.
                    m_KeepMine.Checked = userPerformedMerge;

                    if (userPerformedMerge)
                        m_EventAggregator.SendMessage<RefreshChangeSetEvent>();
                });
        }

        /// <summary>
        /// Only differences whose resolution changes are touched, and those that report
        /// CanBeSelected are also marked selected.
        /// </summary>
        void SetConflictResolution(ConflictResolution desiredConflictResolution)
        {
            foreach (var diff in m_ConflictedDifferences)
            {
                if (diff.ConflictResolution != desiredConflictResolution)
                {
                    diff.ConflictResolution = desiredConflictResolution;
                    if (diff.CanBeSelected)
                        diff.Selected = true;
                }
            }
        }

        /// <summary>
        /// A second call while the timer runs is ignored, so the flash is not extended.
        /// </summary>
        public void Flash()
        {
            if (m_FlashTimer.Enabled)
                return;
            BackColor = s_FlashColor;
            m_FlashTimer.Enabled = true;
        }

        void FlashTimerTick(object sender, EventArgs e)
        {
            BackColor = s_DefaultColor;
            m_FlashTimer.Enabled = false;
        }

        /// <summary>
        /// Centres the banner labels at fixed heights of 12 and 25 and centres the radio-button
        /// panel horizontally.
        /// </summary>
        void LayoutBannerContent()
        {
            m_BannerHeader.Location = new Point((ClientRectangle.Width - m_BannerHeader.Width) / 2, 12);
            m_BannerText.Location = new Point((ClientRectangle.Width - m_BannerText.Width) / 2, 25);
            centerPanel.Location = new Point((ClientRectangle.Width - centerPanel.Width) / 2, 0);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // base.OnResize raises Resize, whose handler recentres only the labels' Left; this
            // call then redoes the full layout, including centerPanel.
            LayoutBannerContent();
        }
    }
}
