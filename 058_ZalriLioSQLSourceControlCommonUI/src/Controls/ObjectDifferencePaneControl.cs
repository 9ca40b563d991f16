/*
 * Shows one database object difference side by side in an embedded viewer, or a
 * multiple-difference state when several items are bound. A conflict-decision panel appears below
 * it when any bound item involves a conflict. The constructor builds the viewer first, then wraps
 * it in the conflict control and attaches that control as the viewer's additional information
 * control, and BoundValue and FlashConflictDecisionControl both rely on that setup. Binding drops
 * filter summary sentinels, hides the viewer on null or empty input, and loads comparison text
 * only when exactly one difference remains. It then chooses whether the conflict panel is shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.ObjectDifferencePane;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLToolsUI.DifferencesViewer;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    internal class ObjectDifferencePaneControl : UserControl, IBindTo<IList<IDifference>>
    {
        internal ObjectDifferencePaneControl()
        {
            InitializeComponent();
            // The conflict control is given the viewer that InitializeComponent created, so this
            // line must follow that call. Its other dependencies come from the service locator.
            m_ConflictDecisionControl = new ConflictDecisionControl(ObjectDifferenceViewer, ServiceLocator.Get<UIOptions>(), ServiceLocator.Get<IViewController>(), ServiceLocator.Get<IEventAggregator>());
            ObjectDifferenceViewer.AdditionalInformationControl = m_ConflictDecisionControl;
        }
        internal DisplayType DisplayType
        {
            set { ObjectDifferenceViewer.DisplayType = value; }
        }
        public void FlashConflictDecisionControl()
        {
            if (m_ConflictDecisionControl == null)
                throw new InvalidOperationException("Trying to flash conflict decision control when there isn't one");
            m_ConflictDecisionControl.Flash();
        }

        public IList<IDifference> BoundValue
        {
            set
            {
                // Null hides the viewer and returns early, so the conflict panel's list and
                // visibility are left as the previous binding set them.
                if (value == null)
                {
                    ObjectDifferenceViewer.Visible = false;
                    return;
                }
                // Sentinels are removed before counting, so a list that holds only
                // FilterSummarySentinel items is treated like an empty one and hides the viewer.
                var differences = value.Where(d => !(d is FilterSummarySentinel)).ToList();
                if (differences.Count == 0)
                {
                    ObjectDifferenceViewer.Visible = false;
                    return;
                }
                else
                {
                    ObjectDifferenceViewer.Visible = true;
                    // With two or more differences the viewer only switches to its
                    // multiple-difference display and no comparison text is loaded.
                    if (differences.Count > 1)
                        ObjectDifferenceViewer.MultipleDifference();
                    else
                    {
                        var difference = differences[0];
                        List<ComparisonRegion> collapsedRegions;
                        // GetComparisonStrings also fills collapsedRegions, which is passed to
                        // LoadDifference along with the text.
                        var comparisonStrings = difference.GetComparisonStrings(out collapsedRegions);
                        ObjectDifferenceViewer.LoadDifference(UiStrings.ObjectDifferencePaneLeftHeader, UiStrings.ObjectDifferencePaneRightHeader, difference.ObjectType.GetSingularNameFor(), comparisonStrings, collapsedRegions);
                    }
                }
                var conflictedDifferences = new List<IConflictedDifference>(differences.Where(x => x is IConflictedDifference).Cast<IConflictedDifference>());
                // The panel shows if any item is a conflicted difference, or is related to a
                // conflict but cannot be selected. For example, a single plain difference with
                // RelatedToConflict true and CanBeSelected false gives 0 + 1 = 1, so the panel
                // shows with an empty ConflictedDifferences list.
                if ((conflictedDifferences.Count + differences.Count(d => d.RelatedToConflict && !d.CanBeSelected)) > 0)
                {
                    m_ConflictDecisionControl.ConflictedDifferences = conflictedDifferences;
                    ObjectDifferenceViewer.AdditionalInformationControlVisible = true;
                }
                else
                {
                    // With no conflicts, the panel's list is cleared and both viewer sides are set
                    // not obscured.
                    m_ConflictDecisionControl.ConflictedDifferences = null;
                    ObjectDifferenceViewer.AdditionalInformationControlVisible = false;
                    ObjectDifferenceViewer.LeftObscured = false;
                    ObjectDifferenceViewer.RightObscured = false;
                }
            }
        }
        /// <summary>
        /// Created once in the constructor and shared with the viewer as its additional information
        /// control.
        /// </summary>
        private readonly ConflictDecisionControl m_ConflictDecisionControl;
        private IContainer components;
        public ObjectDifferenceViewer ObjectDifferenceViewer { get; private set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The viewer fills the control, with collapsible regions, line differences and line
        /// numbers turned off.
        /// </summary>
        private void InitializeComponent()
        {
            ObjectDifferenceViewer = new ObjectDifferenceViewer();
            SuspendLayout();
            ObjectDifferenceViewer.Dock = DockStyle.Fill;
            ObjectDifferenceViewer.FontSize = FontSize.Medium;
            ObjectDifferenceViewer.Location = new Point(0, 0);
            ObjectDifferenceViewer.Name = "ObjectDifferenceViewer";
            ObjectDifferenceViewer.ShowCollapsibleRegions = false;
            ObjectDifferenceViewer.ShowLineDifferences = false;
            ObjectDifferenceViewer.ShowLineNumbers = false;
            ObjectDifferenceViewer.Size = new Size(1000, 500);
            ObjectDifferenceViewer.TabIndex = 0;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(ObjectDifferenceViewer);
            Name = "ObjectDifferencePaneControl";
            Size = new Size(1000, 500);
            ResumeLayout(false);
        }
    }
}
