/*
 * Binds a file revision and shows its previous and current contents side by side in a difference
 * viewer, labelled with their revision numbers. The viewer receives a whitespace-insensitive
 * comparison as one region spanning every result entry. A null revision shows an empty comparison.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.ObjectDifferencePane;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.Shared.Utils.TextDifferencing;
using ZalriLio.SQLToolsUI.DifferencesViewer;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls 
{
    internal class TextDifferencePaneControl : UserControl, IBindTo<FileRevision>
    {
        /// <summary>
        /// Passed as both comparison flags to DiffHelper.CompareStrings.
        /// </summary>
        const bool IgnoreWhitespace = true;

        System.ComponentModel.IContainer components;
        ObjectDifferenceViewer m_ObjectDifferenceViewer;

        public TextDifferencePaneControl() 
        {
            InitializeComponent();
            m_ObjectDifferenceViewer.DisplayType = DisplayType.TextContent;
            m_ObjectDifferenceViewer.LeftFindMessage = UiStrings.TextDifference_FindInLeft;
            m_ObjectDifferenceViewer.RightFindMessage = UiStrings.TextDifference_FindInRight;
        }

        /// <summary>
        /// Read by CancellableTextDifferencePaneControl to offset its cover.
        /// </summary>
        public int HeaderHeight => m_ObjectDifferenceViewer.HeaderHeight;

        public FileRevision BoundValue 
        {
            set 
			{
				if (value == null) 
				{
					// A null revision still reloads the viewer, using empty contents and empty
					// labels.
					LoadDifferences(string.Empty, string.Empty, string.Empty, string.Empty);
					return;
				}
				LoadDifferences(value.PreviousRevisionContents, value.CurrentRevisionContents, string.Format(UiStrings.TextDifference_RevisionSurround, value.PreviousRevisionNumber), string.Format(UiStrings.TextDifference_RevisionSurround, value.CurrentRevisionNumber));
			}
        }

		private void LoadDifferences(string contentsA, string contentsB, string revisionA, string revisionB)
		{
			var resultList = DiffHelper.CompareStrings(contentsA, contentsB, IgnoreWhitespace, IgnoreWhitespace);
			// Two empty entries lead the result, one of each kind, ahead of the compared lines.
			resultList.Insert(0, new RegionComparison(String.Empty, String.Empty));
			resultList.Insert(1, new DiffHelper.ComparisonString(String.Empty, String.Empty));
			// One region covers the whole list. For example, five compared entries become seven
			// after the inserts, giving a region from 0 to 6.
			var comparisonRegionList = new List<ComparisonRegion> {new ComparisonRegion(0, resultList.Count > 0 ? resultList.Count-1 : 0, String.Empty)};
			// The left and right headers wrap the revision labels in the was and became formats.
			m_ObjectDifferenceViewer.LoadDifference(String.Format(UiStrings.TextDifferencePaneWasLabel, revisionA), String.Format(UiStrings.TextDifferencePaneBecameLabel, revisionB), String.Empty, resultList, comparisonRegionList);
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            m_ObjectDifferenceViewer = new ObjectDifferenceViewer();
            SuspendLayout();
            m_ObjectDifferenceViewer.Dock = DockStyle.Fill;
            m_ObjectDifferenceViewer.DockButtonsVisible = false;
            m_ObjectDifferenceViewer.HelpPanelVisible = false;
            m_ObjectDifferenceViewer.Location = new System.Drawing.Point(0, 0);
            m_ObjectDifferenceViewer.Margin = new Padding(3, 2, 3, 2);
            m_ObjectDifferenceViewer.Name = "m_ObjectDifferenceViewer";
            m_ObjectDifferenceViewer.NavigationButtonsVisible = true;
            m_ObjectDifferenceViewer.ShowCollapsibleRegionsMenuVisible = false;
            m_ObjectDifferenceViewer.Size = new System.Drawing.Size(150, 150);
            m_ObjectDifferenceViewer.TabIndex = 0;
            m_ObjectDifferenceViewer.FontSize = FontSize.Medium;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(m_ObjectDifferenceViewer);
            Name = "TextDifferencePaneControl";
            ResumeLayout(false);
        }
	}
}
