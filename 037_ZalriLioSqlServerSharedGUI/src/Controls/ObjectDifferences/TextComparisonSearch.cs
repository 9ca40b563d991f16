/*
 * Provides a find bar for a two-sided comparison: an IncrementalSearch box plus a link that
 * switches which side is searched. The searched side and the synchronization direction together
 * decide the link's text and where the box and the link sit, each taking about half the width.
 * Next, previous and close events from the box are raised again with this control as the sender;
 * next and previous are raised only for a non-empty search string.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.Shared.Controls.TextBoxControls;
using ZalriLio.SqlServer.SharedGUI.Colors;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;

namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences
{
	public class TextComparisonSearch : UserControl
	{
		private IContainer components;

		private LinkLabel m_FindOnThisSide;

		private IncrementalSearch m_IncrementalSearch;

		private bool m_SearchLeft = true;

		private SynchronizationDirection m_SynchronizationDirection;

		private ToolTip m_Tooltip;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SearchLeft
		{
			get
			{
				return m_SearchLeft;
			}
			set
			{
				m_SearchLeft = value;
				HandleFind(true);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsFindVisible
		{
			get
			{
				return Visible;
			}
			set
			{
				Visible = value;
				LayoutControls();
			}
		}

		public event EventHandler Close;

		public event EventHandler<SearchEventArgs> SearchForNext;

		public event EventHandler<SearchEventArgs> SearchForPrevious;

		public TextComparisonSearch()
		{
			InitializeComponent();
			// These settings replace the fonts and colours assigned in InitializeComponent, so
			// InitializeComponent must run first.
			m_FindOnThisSide.Font = UIColors.NormalFontMedium;
			m_FindOnThisSide.ActiveLinkColor = HoneycombColors.Blue5;
			m_FindOnThisSide.VisitedLinkColor = HoneycombColors.Blue5;
			m_FindOnThisSide.LinkColor = HoneycombColors.Blue5;
			m_IncrementalSearch.Font = UIColors.NormalFontMedium;
			m_IncrementalSearch.LayoutStyle = LayoutStyle.Single;
			m_IncrementalSearch.FindNextImage = HoneycombImageCache.GetImage(HoneycombImage.down_16x16, Hue.Blue);
			m_IncrementalSearch.FindPreviousImage = HoneycombImageCache.GetImage(HoneycombImage.up_16x16, Hue.Blue);
			m_IncrementalSearch.CloseImage = HoneycombImageCache.GetImage(HoneycombImage.cross_16x16, Hue.Blue);
			m_IncrementalSearch.NotFoundColor = HoneycombColors.Red1;
			m_IncrementalSearch.NotFoundFlashColor = HoneycombColors.Red3;
			m_IncrementalSearch.SearchTextBoxBorderStyle = BorderStyle.FixedSingle;
		}

		public void SetSynchronizationDirection(SynchronizationDirection synchronizationDirection)
		{
			m_SynchronizationDirection = synchronizationDirection;
			// The direction changes only the link text, so no relayout is requested.
			HandleFind(false);
			this.Invalidate();
		}

		public void ShowInteractiveSearch(bool leftSide, string findString)
		{
			Visible = true;
			// Sets the field directly rather than through SearchLeft, so HandleFind runs once
			// before the text is passed to the search box.
			m_SearchLeft = leftSide;
			HandleFind(true);
			m_IncrementalSearch.ShowInteractiveSearch(findString);
		}

		protected override void OnResize(EventArgs e)
		{
			LayoutControls();
			base.OnResize(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void LayoutControls()
		{
			// With a width of 825 the box is 396 wide. Searching left puts the box at 0 and the
			// link at 428; searching right puts the box at 429 and the link at 20. The control on
			// the left always gets tab index 0.
			int value = (base.ClientRectangle.Width / 2) - 16;
			m_IncrementalSearch.Width = value;
			if (m_SearchLeft)
			{
				m_IncrementalSearch.Left = 0;
				m_FindOnThisSide.Left = value + 32;
				m_IncrementalSearch.TabIndex = 0;
				m_FindOnThisSide.TabIndex = 1;
			}
			else
			{
				m_IncrementalSearch.Left = base.ClientRectangle.Right - m_IncrementalSearch.Width;
				m_FindOnThisSide.Left = base.ClientRectangle.Left + 20;
				m_IncrementalSearch.TabIndex = 1;
				m_FindOnThisSide.TabIndex = 0;
			}
			m_Tooltip.SetToolTip(m_FindOnThisSide, "Search the SQL on this side for matching text");
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.m_FindOnThisSide = new System.Windows.Forms.LinkLabel();
			this.m_IncrementalSearch = new ZalriLio.Shared.Controls.TextBoxControls.IncrementalSearch();
			this.m_Tooltip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			this.m_FindOnThisSide.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_FindOnThisSide.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.m_FindOnThisSide.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.m_FindOnThisSide.Location = new System.Drawing.Point(545, 5);
			this.m_FindOnThisSide.Name = "m_FindOnThisSide";
			this.m_FindOnThisSide.Size = new System.Drawing.Size(107, 20);
			this.m_FindOnThisSide.TabIndex = 1;
			this.m_FindOnThisSide.TabStop = true;
			this.m_FindOnThisSide.Text = "Find in target";
			this.m_FindOnThisSide.Click += new System.EventHandler(this.m_FindOnThisSide_Click);
			this.m_IncrementalSearch.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_IncrementalSearch.Location = new System.Drawing.Point(0, 0);
			this.m_IncrementalSearch.MaximumSize = new System.Drawing.Size(2000, 28);
			this.m_IncrementalSearch.MinimumSize = new System.Drawing.Size(166, 28);
			this.m_IncrementalSearch.Name = "m_IncrementalSearch";
			this.m_IncrementalSearch.NotFoundColor = System.Drawing.Color.Pink;
			this.m_IncrementalSearch.NotFoundFlashColor = System.Drawing.Color.Red;
			this.m_IncrementalSearch.Size = new System.Drawing.Size(399, 28);
			this.m_IncrementalSearch.TabIndex = 2;
			this.m_IncrementalSearch.Close += new System.EventHandler(this.m_IncrementalSearch_Close);
			this.m_IncrementalSearch.SearchForNext += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.SearchEventArgs>(this.m_IncrementalSearch_SearchForNext);
			this.m_IncrementalSearch.SearchForPrevious += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.SearchEventArgs>(this.m_IncrementalSearch_SearchForPrevious);
			this.m_Tooltip.AutoPopDelay = 60000;
			this.m_Tooltip.InitialDelay = 500;
			this.m_Tooltip.ReshowDelay = 100;
			this.Controls.Add(this.m_IncrementalSearch);
			this.Controls.Add(this.m_FindOnThisSide);
			this.Name = "TextComparisonSearch";
			this.Size = new System.Drawing.Size(825, 28);
			this.ResumeLayout(false);
		}

		private void m_FindOnThisSide_Click(object sender, EventArgs e)
		{
			// Clicking the link flips the searched side and lays out the bar again.
			m_SearchLeft = !m_SearchLeft;
			HandleFind(true);
		}

		private void HandleFind(bool layout)
		{
			// Searching left under LeftToRight, or right under RightToLeft, labels the link "Find
			// in target". Any other pairing, including other direction values, gives "Find in
			// source".
			if (m_SearchLeft && m_SynchronizationDirection == SynchronizationDirection.LeftToRight || !m_SearchLeft && m_SynchronizationDirection == SynchronizationDirection.RightToLeft)
			{
				m_FindOnThisSide.Text = "Find in target";
			}
			else
			{
				m_FindOnThisSide.Text = "Find in source";
			}
			if (layout)
			{
				LayoutControls();
			}
		}

		private void m_IncrementalSearch_SearchForNext(object sender, SearchEventArgs e)
		{
			if (SearchForNext != null && e.SearchString.Length > 0)
			{
				SearchForNext(this, e);
			}
		}

		private void m_IncrementalSearch_SearchForPrevious(object sender, SearchEventArgs e)
		{
			if (SearchForPrevious != null && e.SearchString.Length > 0)
			{
				SearchForPrevious(this, e);
			}
		}

		private void m_IncrementalSearch_Close(object sender, EventArgs e)
		{
			if (Close != null)
			{
				Close(this, EventArgs.Empty);
			}
		}
	}
}
