/*
 * A Windows Forms control that shows two strings side by side as a line-aligned comparison.
 * Display turns the pair into one list of comparison rows, and both ColoredTextBox panes draw from
 * that list through their GetLine, GetLineCount, GetFormat and PaintLine events, so row i in each
 * pane is the same entry. Vertical scroll, horizontal scroll and caret line are mirrored from one
 * pane to the other, with a flag per kind that stops each mirrored change from echoing back. A
 * narrow strip between the panes paints a marker beside each visible row that differs. Each pane
 * has its own find panel, and opening one closes the other.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Utilities;
using ZalriLio.Shared.Controls.TextBoxControls;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;
using ZalriLio.SqlServer.SharedGUI.Colors;

namespace ZalriLio.SqlServer.SharedGUI.Forms.DifferenceViewer
{
	class TextComparison: UserControl
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Shared row list for both panes: the list index is the line index in each box. It is null
		/// until the first Display call, which the event handlers check before indexing.
		/// </summary>
		private System.Collections.Generic.IList<DiffHelper.ComparisonString> m_ComparisonStrings=null;
		/// <summary>
		/// Set while one pane's horizontal offset is being copied to the other, so the second
		/// pane's HScrolled event does not copy it back.
		/// </summary>
		private bool m_HScrolling=false;
		private ZalriLio.Shared.Controls.TextBoxControls.ColoredTextBox m_LeftBox;
		private string m_LeftString;
		private System.Windows.Forms.Panel m_MainPanel;
		private System.Windows.Forms.PictureBox m_PicArrows;
		/// <summary>
		/// The pane that last lost focus. Next and Previous give focus back to it after moving the
		/// caret.
		/// </summary>
		private System.Windows.Forms.Control m_PreviousControlHighlighted;
		private ZalriLio.Honeycomb.Winforms.HoneycombButton m_PreviousDiff;
		private ZalriLio.Shared.Controls.TextBoxControls.ColoredTextBox m_RightBox;
		private string m_RightString;
		private System.Windows.Forms.Button m_SwapFinds;
		private System.Windows.Forms.TableLayoutPanel m_TopPanel;
		private bool m_VScrolling=false;
		/// <summary>
		/// Created here rather than in components, so Dispose releases it explicitly.
		/// </summary>
		private readonly Brush m_HatchBrush = UIColors.CreateHatchBrush(UIColors.SourceDifferenceLineBackgroundColor, SystemColors.Window);
		/// <summary>
		/// Set while one pane's caret line is being copied to the other, so the echoed
		/// CaretPositionChanged event is ignored.
		/// </summary>
		private bool m_MovingCaret=false;
		private System.Windows.Forms.Label m_CantShowLineDifferences;
		private CheckBox m_CheckShowWhitespace;
		/// <summary>
		/// When true, panes show whitespace-converted text, while search and copy still work on the
		/// raw row strings.
		/// </summary>
		private bool m_ShowWhitespace;
		private ZalriLio.Honeycomb.Winforms.HoneycombButton m_NextDiff;
		private ToolTip m_ToolTip1;
		/// <summary>
		/// The localized texts are set after InitializeComponent because the controls do not exist
		/// before it runs.
		/// </summary>
		public TextComparison()
		{
			m_ComparisonStrings = null;
			InitializeComponent();
			this.m_ToolTip1.SetToolTip(this.m_NextDiff, DifferenceViewer.TextComparison_NextDifference_Tooltip);
			this.m_ToolTip1.SetToolTip(this.m_PreviousDiff, DifferenceViewer.TextComparison_PrevDifference_Tooltip);

			this.m_CheckShowWhitespace.Text = DifferenceViewer.TextComparison_CheckShowWhitespace_Text;
			this.m_PreviousDiff.Text = DifferenceViewer.TextComparison_PreviousDiff_Text;
			this.m_NextDiff.Text = DifferenceViewer.TextComparison_NextDiff_Text;
			this.m_SwapFinds.Text = DifferenceViewer.TextComparison_SwapFinds_Text;
		}

		public void Display(string leftString, string rightString)
		{
			// Resets the format provider's shared line state before the rows it refers to are
			// replaced.
			TextComparisonFormatProvider.ClearLineState();

			m_LeftString = leftString;
			m_RightString = rightString;
			m_ComparisonStrings = DiffHelper.CompareStrings(m_LeftString,m_RightString,false,true, true);
			if (m_ComparisonStrings.Count == 0)
			{
				DiffHelper.ComparisonString ds=new DiffHelper.ComparisonString("","");
				m_ComparisonStrings.Add(ds);
			}
			// Both flags are raised while the carets go back to the top, so the scroll handlers do
			// not mirror these moves.
			m_HScrolling=true;
			m_VScrolling=true;
			m_LeftBox.MoveCaretPosition(0,0,false,true);
			m_RightBox.MoveCaretPosition(0,0,false,true);
			m_LeftBox.HighlightCurrentLine = false;
			m_RightBox.HighlightCurrentLine = false;
			m_HScrolling=false;
			m_VScrolling=false;
			// Until a pane is left, Next and Previous return focus to the left pane.
			m_PreviousControlHighlighted=m_LeftBox;

			Display(false);
		}

		public void HideAll()
		{
			this.Hide();
		}
		#region Disposing
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				m_HatchBrush.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion
		/// <summary>
		/// Recomputes the rows only when asked, then lays out the panes and has each recalculate
		/// its layout from the current list.
		/// </summary>
		private void Display(bool calculateStrings)
		{
			if (calculateStrings==true)
				m_ComparisonStrings = DiffHelper.CompareStrings(m_LeftString,m_RightString,false,true,true);
			LayoutControls();
			m_LeftBox.CalculateLayout();
			m_RightBox.CalculateLayout();
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.m_PicArrows = new System.Windows.Forms.PictureBox();
			this.m_TopPanel = new System.Windows.Forms.TableLayoutPanel();
			this.m_NextDiff = new ZalriLio.Honeycomb.Winforms.HoneycombButton();
			this.m_PreviousDiff = new ZalriLio.Honeycomb.Winforms.HoneycombButton();
			this.m_CheckShowWhitespace = new System.Windows.Forms.CheckBox();
			this.m_CantShowLineDifferences = new System.Windows.Forms.Label();
			this.m_MainPanel = new System.Windows.Forms.Panel();
			this.m_SwapFinds = new System.Windows.Forms.Button();
			this.m_LeftBox = new ZalriLio.Shared.Controls.TextBoxControls.ColoredTextBox();
			this.m_RightBox = new ZalriLio.Shared.Controls.TextBoxControls.ColoredTextBox();
			this.m_ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.m_PicArrows)).BeginInit();
			this.m_TopPanel.SuspendLayout();
			this.m_MainPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_PicArrows
			// 
			this.m_PicArrows.BackColor = System.Drawing.SystemColors.Window;
			this.m_PicArrows.Location = new System.Drawing.Point(166, 0);
			this.m_PicArrows.Name = "m_PicArrows";
			this.m_PicArrows.Size = new System.Drawing.Size(35, 274);
			this.m_PicArrows.TabIndex = 5;
			this.m_PicArrows.TabStop = false;
			this.m_PicArrows.Paint += new System.Windows.Forms.PaintEventHandler(this.picArrows_Paint);
			// 
			// m_TopPanel
			// 
			this.m_TopPanel.ColumnCount = 4;
			this.m_TopPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.m_TopPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.m_TopPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.m_TopPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.m_TopPanel.Controls.Add(this.m_CantShowLineDifferences, 2, 0);
			this.m_TopPanel.Controls.Add(this.m_CheckShowWhitespace, 3, 0);
			this.m_TopPanel.Controls.Add(this.m_PreviousDiff, 0, 0);
			this.m_TopPanel.Controls.Add(this.m_NextDiff, 1, 0);
			this.m_TopPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_TopPanel.Location = new System.Drawing.Point(0, 0);
			this.m_TopPanel.Name = "m_TopPanel";
			this.m_TopPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.m_TopPanel.Size = new System.Drawing.Size(402, 34);
			this.m_TopPanel.TabIndex = 6;
			// 
			// m_NextDiff
			// 
			this.m_NextDiff.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.m_NextDiff.AutoSize = true;
			this.m_NextDiff.Image = global::ZalriLio.SqlServer.SharedGUI.Properties.Resources.down_16x16;
			this.m_NextDiff.Location = new System.Drawing.Point(90, 5);
			this.m_NextDiff.MinimumSize = new System.Drawing.Size(80, 24);
			this.m_NextDiff.Name = "m_NextDiff";
			this.m_NextDiff.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
			this.m_NextDiff.Size = new System.Drawing.Size(80, 24);
			this.m_NextDiff.TabIndex = 17;
			this.m_NextDiff.Text = "&Next";
			this.m_NextDiff.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_NextDiff.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_NextDiff.UseVisualStyleBackColor = true;
			this.m_NextDiff.Click += new System.EventHandler(this.m_NextDiff_Click);
			// 
			// m_PreviousDiff
			// 
			this.m_PreviousDiff.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.m_PreviousDiff.AutoSize = true;
			this.m_PreviousDiff.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.m_PreviousDiff.Image = global::ZalriLio.SqlServer.SharedGUI.Properties.Resources.up_16x16;
			this.m_PreviousDiff.Location = new System.Drawing.Point(0, 5);
			this.m_PreviousDiff.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this.m_PreviousDiff.MinimumSize = new System.Drawing.Size(80, 24);
			this.m_PreviousDiff.Name = "m_PreviousDiff";
			this.m_PreviousDiff.Size = new System.Drawing.Size(84, 24);
			this.m_PreviousDiff.TabIndex = 18;
			this.m_PreviousDiff.Text = "&Previous";
			this.m_PreviousDiff.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_PreviousDiff.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_PreviousDiff.UseVisualStyleBackColor = true;
			this.m_PreviousDiff.Click += new System.EventHandler(this.m_PreviousDiff_Click);
			// 
			// m_CheckShowWhitespace
			// 
			this.m_CheckShowWhitespace.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.m_CheckShowWhitespace.AutoSize = true;
			this.m_CheckShowWhitespace.Location = new System.Drawing.Point(384, 10);
			this.m_CheckShowWhitespace.Name = "m_CheckShowWhitespace";
			this.m_CheckShowWhitespace.Size = new System.Drawing.Size(15, 14);
			this.m_CheckShowWhitespace.TabIndex = 19;
			this.m_CheckShowWhitespace.UseVisualStyleBackColor = true;
			this.m_CheckShowWhitespace.CheckedChanged += new System.EventHandler(this.m_CheckShowWhitespace_CheckedChanged);
			// 
			// m_CantShowLineDifferences
			// 
			this.m_CantShowLineDifferences.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.m_CantShowLineDifferences.AutoSize = true;
			this.m_CantShowLineDifferences.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_CantShowLineDifferences.Location = new System.Drawing.Point(176, 4);
			this.m_CantShowLineDifferences.Name = "m_CantShowLineDifferences";
			this.m_CantShowLineDifferences.Size = new System.Drawing.Size(157, 26);
			this.m_CantShowLineDifferences.TabIndex = 20;
			this.m_CantShowLineDifferences.Text = "Line is too long to show line differences.";
			this.m_CantShowLineDifferences.Visible = false;
			// 
			// m_MainPanel
			// 
			this.m_MainPanel.Controls.Add(this.m_SwapFinds);
			this.m_MainPanel.Controls.Add(this.m_LeftBox);
			this.m_MainPanel.Controls.Add(this.m_RightBox);
			this.m_MainPanel.Controls.Add(this.m_PicArrows);
			this.m_MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_MainPanel.Location = new System.Drawing.Point(0, 34);
			this.m_MainPanel.Name = "m_MainPanel";
			this.m_MainPanel.Size = new System.Drawing.Size(402, 274);
			this.m_MainPanel.TabIndex = 7;
			this.m_MainPanel.Layout += new System.Windows.Forms.LayoutEventHandler(this.m_MainPanel_Layout);
			// 
			// m_SwapFinds
			// 
			this.m_SwapFinds.AutoSize = true;
			this.m_SwapFinds.Location = new System.Drawing.Point(207, 248);
			this.m_SwapFinds.Name = "m_SwapFinds";
			this.m_SwapFinds.Size = new System.Drawing.Size(107, 23);
			this.m_SwapFinds.TabIndex = 8;
			this.m_SwapFinds.UseVisualStyleBackColor = true;
			this.m_SwapFinds.Visible = false;
			this.m_SwapFinds.Click += new System.EventHandler(this.m_SwapFinds_Click);
			// 
			// m_LeftBox
			// 
			this.m_LeftBox.BackColor = System.Drawing.SystemColors.Window;
			this.m_LeftBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_LeftBox.CaseSensitiveSearch = false;
			this.m_LeftBox.FindMenuItemChecked = false;
			this.m_LeftBox.Font = new System.Drawing.Font("Lucida Console", 9.75F);
			this.m_LeftBox.HighlightBorderColor = System.Drawing.SystemColors.WindowText;
			this.m_LeftBox.HighlightColor = System.Drawing.Color.Empty;
			this.m_LeftBox.HighlightWithoutFocus = true;
			this.m_LeftBox.Location = new System.Drawing.Point(0, 0);
			this.m_LeftBox.Name = "m_LeftBox";
			this.m_LeftBox.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
			this.m_LeftBox.Size = new System.Drawing.Size(166, 274);
			this.m_LeftBox.TabIndex = 7;
			this.m_LeftBox.TabWidth = 8;
			this.m_LeftBox.VScrolled += new System.EventHandler(this.left_VScrolled);
			this.m_LeftBox.HScrolled += new System.EventHandler(this.left_HScrolled);
			this.m_LeftBox.CaretPositionChanged += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.CaretPositionChangedEventArgs>(this.leftBox_CaretPositionChanged);
			this.m_LeftBox.SelectionChanged += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.SelectionChangedEventArgs>(this.leftBox_SelectionChanged);
			this.m_LeftBox.CopyToClipboard += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.CopyEventArgs>(this.leftBox_CopyToClipboard);
			this.m_LeftBox.GetLine += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.GetLineEventArgs>(this.leftBox_GetLine);
			this.m_LeftBox.GetLineCount += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.GetLineCountEventArgs>(this.leftBox_GetLineCount);
			this.m_LeftBox.GetFormat += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.GetFormatEventArgs>(this.leftBox_GetFormat);
			this.m_LeftBox.PaintLine += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.PaintLineEventArgs>(this.box_PaintLine);
			this.m_LeftBox.SearchForNext += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.SearchEventArgs>(this.leftBox_Search);
			this.m_LeftBox.SearchForPrevious += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.SearchEventArgs>(this.leftBox_Search);
			this.m_LeftBox.SearchClosed += new System.EventHandler(this.any_SearchChanged);
			this.m_LeftBox.FindOpen += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.FindEventArgs>(this.any_FindOpen);
			this.m_LeftBox.SearchOpened += new System.EventHandler(this.any_SearchChanged);
			this.m_LeftBox.Leave += new System.EventHandler(this.leftBox_Leave);
			// 
			// m_RightBox
			// 
			this.m_RightBox.BackColor = System.Drawing.SystemColors.Window;
			this.m_RightBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_RightBox.CaseSensitiveSearch = false;
			this.m_RightBox.FindMenuItemChecked = false;
			this.m_RightBox.Font = new System.Drawing.Font("Lucida Console", 9.75F);
			this.m_RightBox.HighlightBorderColor = System.Drawing.SystemColors.WindowText;
			this.m_RightBox.HighlightColor = System.Drawing.Color.Empty;
			this.m_RightBox.HighlightWithoutFocus = true;
			this.m_RightBox.Location = new System.Drawing.Point(201, 0);
			this.m_RightBox.Name = "m_RightBox";
			this.m_RightBox.Size = new System.Drawing.Size(201, 242);
			this.m_RightBox.TabIndex = 6;
			this.m_RightBox.TabWidth = 8;
			this.m_RightBox.VScrolled += new System.EventHandler(this.right_VScrolled);
			this.m_RightBox.HScrolled += new System.EventHandler(this.right_HScrolled);
			this.m_RightBox.CaretPositionChanged += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.CaretPositionChangedEventArgs>(this.rightBox_CaretPositionChanged);
			this.m_RightBox.SelectionChanged += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.SelectionChangedEventArgs>(this.rightBox_SelectionChanged);
			this.m_RightBox.CopyToClipboard += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.CopyEventArgs>(this.rightBox_CopyToClipboard);
			this.m_RightBox.GetLine += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.GetLineEventArgs>(this.rightBox_GetLine);
			this.m_RightBox.GetLineCount += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.GetLineCountEventArgs>(this.rightBox_GetLineCount);
			this.m_RightBox.GetFormat += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.GetFormatEventArgs>(this.rightBox_GetFormat);
			this.m_RightBox.PaintLine += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.PaintLineEventArgs>(this.box_PaintLine);
			this.m_RightBox.SearchForNext += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.SearchEventArgs>(this.rightBox_Search);
			this.m_RightBox.SearchForPrevious += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.SearchEventArgs>(this.rightBox_Search);
			this.m_RightBox.SearchClosed += new System.EventHandler(this.any_SearchChanged);
			this.m_RightBox.FindOpen += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.FindEventArgs>(this.any_FindOpen);
			this.m_RightBox.SearchOpened += new System.EventHandler(this.any_SearchChanged);
			this.m_RightBox.Leave += new System.EventHandler(this.rightBox_Leave);
			// 
			// m_ToolTip1
			// 
			this.m_ToolTip1.AutoPopDelay = 20000;
			this.m_ToolTip1.InitialDelay = 500;
			this.m_ToolTip1.ReshowDelay = 100;
			// 
			// TextComparison
			// 
			this.Controls.Add(this.m_MainPanel);
			this.Controls.Add(this.m_TopPanel);
			this.Name = "TextComparison";
			this.Size = new System.Drawing.Size(402, 308);
			((System.ComponentModel.ISupportInitialize)(this.m_PicArrows)).EndInit();
			this.m_TopPanel.ResumeLayout(false);
			this.m_TopPanel.PerformLayout();
			this.m_MainPanel.ResumeLayout(false);
			this.m_MainPanel.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Splits the panel into left pane, 16-pixel marker strip and right pane of equal width.
		/// For a panel 402 wide, arrowX = 201 - 8 = 193, so the left pane covers 0 to 193, the
		/// strip 193 to 209 and the right pane starts at 209, also 193 wide. Below a width of 48,
		/// arrowX is clamped to 16.
		/// </summary>
		private void LayoutControls()
		{
			const int arrowWidth=16;

			int arrowX=(m_MainPanel.Width / 2)- (arrowWidth/2);

			// min sizing
			if (arrowX < arrowWidth) arrowX=arrowWidth;

			// Each pane is shortened by the other pane's find height, which leaves room under the
			// pane whose find panel is closed for the swap button. The strip is shortened by the
			// larger of the two.
			m_LeftBox.Bounds=new Rectangle(0,0,arrowX,m_MainPanel.Height - m_RightBox.FindHeight);
			m_PicArrows.Bounds=new Rectangle(arrowX,0,arrowWidth,m_MainPanel.Height - Math.Max(m_RightBox.FindHeight,m_LeftBox.FindHeight));
			m_RightBox.Bounds=new Rectangle(arrowX+arrowWidth,0,arrowX,m_MainPanel.Height - m_LeftBox.FindHeight);

			if (m_RightBox.IsFindVisible)
			{
				// The button sits under the left pane, right-aligned and clear of a scrollbar's
				// width plus 6 pixels, and is 8 pixels shorter than the find area.
				m_SwapFinds.Bounds = new Rectangle(m_LeftBox.Right - m_SwapFinds.Width - SystemInformation.VerticalScrollBarWidth - 6, m_LeftBox.Bottom + 4, m_SwapFinds.Width, m_RightBox.FindHeight - 8);
				m_SwapFinds.Visible = true;
			}
			else if (m_LeftBox.IsFindVisible)
			{
				m_SwapFinds.Bounds = new Rectangle(m_RightBox.Left + 6, m_RightBox.Bottom + 4, m_SwapFinds.Width, m_LeftBox.FindHeight - 8);
				m_SwapFinds.Visible = true;
			}
			else
			{
				m_SwapFinds.Visible = false;
			}
		}

		/// <summary>
		/// Relayouts the panes whenever the panel itself is laid out, for example on resize.
		/// </summary>
		private void m_MainPanel_Layout(object sender, LayoutEventArgs e)
		{
			LayoutControls();
		}
		/// <summary>
		/// Walks the visible rows from the left pane's top line, one lineHeight per step, and
		/// centres a marker in each row that differs. Only the left pane is read because scrolling
		/// keeps both panes on the same top line. With lineHeight 13 and a strip 274 high, startY
		/// takes 0, 13, up to 273, which is 22 rows. Rows past the end of the list get no marker.
		/// </summary>
		private void picArrows_Paint(object sender, PaintEventArgs e)
		{
			var graphics=e.Graphics;
			var lineHeight=m_LeftBox.LineHeight;
			int startY=0;
			int topLine=m_LeftBox.TopLine;

			// Before the first Display there are no rows, so nothing is painted, not even the
			// background.
			if (m_ComparisonStrings == null) return;

			using (SolidBrush backgroundBrush=new SolidBrush(m_PicArrows.BackColor))
			{
				graphics.FillRectangle(backgroundBrush,m_PicArrows.ClientRectangle);
			}

			graphics.DrawLine(Pens.LightGray,0,0,0,m_PicArrows.Height-1);
			graphics.DrawLine(Pens.LightGray,m_PicArrows.Width-1,0,m_PicArrows.Width-1,m_PicArrows.Height-1);

			while (startY < m_PicArrows.Height)
			{
				if ((topLine >= 0) && (topLine< m_ComparisonStrings.Count) && m_ComparisonStrings[topLine].Different)
				{
					Image image=HoneycombImageCache.GetImage(HoneycombImage.notequal_10x10,Hue.Red);
					Rectangle imageBounds=Shared.Controls.Utils.DrawingUtils.CentredRectangle(new Rectangle(0,0,m_PicArrows.Width,lineHeight),image.Size);
					graphics.DrawImageUnscaled(image,imageBounds.X,startY + imageBounds.Y);
				}
				topLine++;
				startY+=lineHeight;
			}
		}

		/// <summary>
		/// Copies the left top line to the right pane and repaints the strip so its markers follow.
		/// The flag stops the right pane's resulting VScrolled from scrolling the left one again.
		/// </summary>
		private void left_VScrolled(object sender, System.EventArgs e)
		{
			if (m_VScrolling==false)
			{
				m_VScrolling=true;
				m_RightBox.ScrollToLine(m_LeftBox.TopLine);
				m_PicArrows.Invalidate();
				m_VScrolling=false;
			}
		}

		private void right_VScrolled(object sender, System.EventArgs e)
		{
			if (m_VScrolling==false)
			{
				m_VScrolling=true;
				m_LeftBox.ScrollToLine(m_RightBox.TopLine);
				m_PicArrows.Invalidate();
				m_VScrolling=false;
			}
		}

		/// <summary>
		/// Horizontal counterpart of the vertical mirroring, copying the left offset in pixels or
		/// columns as the box reports it.
		/// </summary>
		private void left_HScrolled(object sender, System.EventArgs e)
		{
			if (m_HScrolling==false)
			{
				m_HScrolling=true;
				m_RightBox.ScrollToLeftOffset(m_LeftBox.LeftOffset);
				m_PicArrows.Invalidate();
				m_HScrolling=false;
			}
		}

		private void right_HScrolled(object sender, System.EventArgs e)
		{
			if (m_HScrolling==false)
			{
				m_HScrolling=true;
				m_LeftBox.ScrollToLeftOffset(m_RightBox.LeftOffset);
				m_PicArrows.Invalidate();
				m_HScrolling=false;
			}
		}
		/// <summary>
		/// A null LeftString means the row has text only on the right side, so the left pane shows
		/// an empty line there. With whitespace shown, the text is converted by
		/// WhiteSpace.WhiteSpaceString.
		/// </summary>
		private void leftBox_GetLine(object sender, GetLineEventArgs e)
		{
			if (m_ComparisonStrings != null)
			{
				if (m_ComparisonStrings[e.Line].LeftString != null)
				{
					if (this.m_ShowWhitespace)
					{
						e.Text=WhiteSpace.WhiteSpaceString(m_ComparisonStrings[e.Line].LeftString).ToString();
						return;
					}
					e.Text=m_ComparisonStrings[e.Line].LeftString;
				}
				else
				{
					e.Text=string.Empty;
				}
			}
		}

		private void rightBox_GetLine(object sender, GetLineEventArgs e)
		{
			if (m_ComparisonStrings != null)
			{
				if (m_ComparisonStrings[e.Line].RightString != null)
				{
					if (this.m_ShowWhitespace)
					{
						e.Text=WhiteSpace.WhiteSpaceString(m_ComparisonStrings[e.Line].RightString).ToString();
						return;
					}
					e.Text=m_ComparisonStrings[e.Line].RightString;
				}
				else
				{
				e.Text=string.Empty;
				}
			}
		}

		/// <summary>
		/// Both panes report the same count, which keeps rows aligned line for line.
		/// </summary>
		private void rightBox_GetLineCount(object sender, GetLineCountEventArgs e)
		{
			if (m_ComparisonStrings != null) e.LineCount=m_ComparisonStrings.Count;
		}
		private void leftBox_GetLineCount(object sender, GetLineCountEventArgs e)
		{
			if (m_ComparisonStrings != null) e.LineCount=m_ComparisonStrings.Count;
		}

		private void rightBox_CopyToClipboard(object sender, CopyEventArgs e)
		{
			var sb=new StringBuilder();
			for (int i=e.StartLine;i <= e.EndLine;i++)
			{
				var line=m_ComparisonStrings[i].RightString;
				if (line == null) line=string.Empty;
				if ((i==e.StartLine) && (i == e.EndLine))
				{
					sb.Append(line.Substring(e.StartCharIndex,e.EndCharIndex-e.StartCharIndex));
				}
				else if (i == e.StartLine)
				{
					sb.Append(line.Substring(e.StartCharIndex));
				}
				else if (i==e.EndLine)
				{
					sb.Append(line.Substring(0,e.EndCharIndex));
				}
				else
				{
					sb.Append(line);
				}
			}
			Utils.ClipboardHelper.SetDataObject(sb.ToString(),true);
		}

		private void leftBox_CopyToClipboard(object sender, CopyEventArgs e)
		{
			var sb=new StringBuilder();
			for (int i=e.StartLine;i <= e.EndLine;i++)
			{
				var line=m_ComparisonStrings[i].LeftString;
				if (line == null) line=string.Empty;
				if ((i==e.StartLine) && (i == e.EndLine))
				{
					sb.Append(line.Substring(e.StartCharIndex,e.EndCharIndex-e.StartCharIndex));
				}
				else if (i == e.StartLine)
				{
					sb.Append(line.Substring(e.StartCharIndex));
				}
				else if (i==e.EndLine)
				{
					sb.Append(line.Substring(0,e.EndCharIndex));
				}
				else
				{
					sb.Append(line);
				}
			}
			Utils.ClipboardHelper.SetDataObject(sb.ToString(),true);
		}

		/// <summary>
		/// A new provider is built for every line request. The true argument marks the right side,
		/// and false in the left handler marks the left. The too-long label is passed in; this
		/// control itself never changes its visibility.
		/// </summary>
		private void rightBox_GetFormat(object sender, GetFormatEventArgs e)
		{
			e.FormatProvider = new TextComparisonFormatProvider(m_CantShowLineDifferences,e.LineIndex,m_ComparisonStrings[e.LineIndex],e.SelectionStart,e.SelectionEnd,true,m_ShowWhitespace);
		}
		private void leftBox_GetFormat(object sender, GetFormatEventArgs e)
		{
			e.FormatProvider = new TextComparisonFormatProvider(m_CantShowLineDifferences,e.LineIndex,m_ComparisonStrings[e.LineIndex],e.SelectionStart,e.SelectionEnd,false,m_ShowWhitespace);
		}
		/// <summary>
		/// Scans forward from the row after the left caret for the next row that differs and puts
		/// the left caret there. The caret handler then moves the right caret to the same line.
		/// Nothing happens when no later row differs, since there is no wrap.
		/// </summary>
		private void m_NextDiff_Click(object sender, System.EventArgs e)
		{
			for (int i=m_LeftBox.CaretLineIndex+1;i<m_ComparisonStrings.Count;i++)
			{
				if (m_ComparisonStrings[i].Different)
				{
					m_LeftBox.MoveCaretPosition(i,0,false,true);
					m_PreviousControlHighlighted.Focus();
					break;
				}
			}
		}

		/// <summary>
		/// Same scan backwards, from the row before the caret down to row 0.
		/// </summary>
		private void m_PreviousDiff_Click(object sender, System.EventArgs e)
		{
			for (int i=m_LeftBox.CaretLineIndex+-1;i>=0;i--)
			{
				if (m_ComparisonStrings[i].Different)
				{
					m_LeftBox.MoveCaretPosition(i,0,false,true);
					m_PreviousControlHighlighted.Focus();
					break;
				}
			}
		}

		/// <summary>
		/// Mirrors only the line, with column 0, into the right pane. The flag drops the echoed
		/// event from the right pane.
		/// </summary>
		private void leftBox_CaretPositionChanged(object sender, CaretPositionChangedEventArgs e)
		{
			if (m_MovingCaret==false)
			{
				m_MovingCaret=true;
				m_RightBox.MoveCaretPosition(e.CaretLineIndex,0,false,false);
				m_MovingCaret=false;
			}
		}

		private void rightBox_CaretPositionChanged(object sender, CaretPositionChangedEventArgs e)
		{
			if (m_MovingCaret==false)
			{
				m_MovingCaret=true;
				m_LeftBox.MoveCaretPosition(e.CaretLineIndex,0,false,false);
				m_MovingCaret=false;
			}
		}

		/// <summary>
		/// While one pane has a selection, the other stops highlighting its current line.
		/// </summary>
		private void rightBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			m_LeftBox.HighlightCurrentLine = m_RightBox.IsSelection == false;
		}

		private void leftBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			m_RightBox.HighlightCurrentLine = m_LeftBox.IsSelection == false;
		}
		/// <summary>
		/// Keeps at most one find panel open. When one pane's search opens or closes, the other
		/// pane's find is hidden, and the layout is redone because pane heights depend on find
		/// heights.
		/// </summary>
		private void any_SearchChanged(object sender, EventArgs e)
		{
			if (sender == m_RightBox && m_LeftBox.IsFindVisible) m_LeftBox.HideFind();
			if (sender == m_LeftBox && m_RightBox.IsFindVisible) m_RightBox.HideFind();
			this.LayoutControls();
		}

		#region Search Handling

		private void rightBox_Search(object sender, SearchEventArgs e)
		{
			Search(m_RightBox,false,e);
		}
		private void leftBox_Search(object sender, SearchEventArgs e)
		{
			Search(m_LeftBox, true, e);
		}
		/// <summary>
		/// Searches the raw row strings case-insensitively from the caret line, one line at a time
		/// in the given direction, and stops at the first or last line without wrapping. Lines with
		/// a null string are skipped. A match is selected by moving the caret to its start and
		/// extending to its end, so the caret ends up just after it.
		/// </summary>
		private void Search(ColoredTextBox box, bool left, SearchEventArgs e)
		{
			int delta=e.Forward ? 1 : -1;
			int startLine=box.CaretLineIndex;
			while ((startLine < box.LineCount) && (startLine >= 0))
			{
				string s;
				if (left)
				{
					s = m_ComparisonStrings[startLine].LeftString;
				}
				else
				{
					s = m_ComparisonStrings[startLine].RightString;
				}
				if (s != null)
				{
					var startIndex=0;
					if (box.CaretLineIndex == startLine)
					{
						startIndex = box.CaretCharIndex;
					}

					int searchResult;
					if (delta > 0)
					{
						searchResult = s.IndexOf(e.SearchString,startIndex,StringComparison.InvariantCultureIgnoreCase);
					}
					else
					{
						// On the caret line, the backward search looks only before the caret minus
						// the pattern length plus one. After a previous match of "ab" at 8, the
						// caret is at 10, so the search starts at 7 and the same match is not
						// found again. A caret closer than length + 1 to the line start gives no
						// match on that line.
						if (box.CaretLineIndex == startLine)
						{
							if (startIndex >= e.SearchString.Length+1)
							{
								searchResult=s.LastIndexOf(e.SearchString,startIndex-e.SearchString.Length-1,StringComparison.InvariantCultureIgnoreCase);
							}
							else
							{
								searchResult = -1;
							}
						}
						else
						{
							searchResult = s.LastIndexOf(e.SearchString,StringComparison.InvariantCultureIgnoreCase);
						}
					}
					if (searchResult >= 0)
					{
						box.MoveCaretPosition(startLine,searchResult,false,true);
						box.MoveToChar(searchResult+e.SearchString.Length,true,false);

						e.Found = true;
						return;
					}
				}
				startLine+=delta;
			}
			e.Found = false;
		}

		/// <summary>
		/// Only when whitespace is shown and text is selected, the find string is seeded from the
		/// raw row text, which is what Search looks in, instead of the displayed text. The earlier
		/// end of the selection is used as the start whichever way it was made. A multi-line
		/// selection yields its first line from the start index to the end.
		/// </summary>
		private void any_FindOpen(object sender, FindEventArgs e)
		{
			var box=(ColoredTextBox)sender;
			if (box.IsSelection)
			{
				if (this.m_ShowWhitespace)
				{
					string formattedString;
					int startIndex, endIndex;
					if (box.SelectionStartLine < box.SelectionEndLine || box.SelectionStartLine == box.SelectionEndLine && box.SelectionStartCharIndex < box.SelectionEndCharIndex)
					{
						if (box == m_LeftBox)
						{
							formattedString=m_ComparisonStrings[box.SelectionStartLine].LeftString;
						}
						else
						{
							formattedString=m_ComparisonStrings[box.SelectionStartLine].RightString;
						}
						startIndex=box.SelectionStartCharIndex;
						endIndex=box.SelectionEndCharIndex;
					}
					else
					{
						if (box == m_LeftBox)
						{
							formattedString=m_ComparisonStrings[box.SelectionEndLine].LeftString;
						}
						else
						{
							formattedString=m_ComparisonStrings[box.SelectionEndLine].RightString;
						}
						startIndex=box.SelectionEndCharIndex;
						endIndex=box.SelectionStartCharIndex;
					}
					if (formattedString != null)
					{
						if (box.SelectionStartLine != box.SelectionEndLine)
						{
							e.FindString=formattedString.Substring(startIndex);
						}
						else
						{
							e.FindString=formattedString.Substring(startIndex,endIndex-startIndex);
						}
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Fills rows that differ but have no text on this pane's side with the hatch pattern.
		/// </summary>
		private void box_PaintLine(object sender, PaintLineEventArgs e)
		{
			if (m_ComparisonStrings != null)
			{
				var item=m_ComparisonStrings[e.Line];

				// Draw diagonal lines in empty different lines
				if (item.Different && sender == m_LeftBox && !item.LeftStringPresent)
				{
					e.Graphics.FillRectangle(m_HatchBrush,e.Bounds);
				}
				else if (item.Different && sender == m_RightBox && !item.RightStringPresent)
				{
					e.Graphics.FillRectangle(m_HatchBrush,e.Bounds);
				}
			}
		}

		/// <summary>
		/// Both panes are repainted so their lines are fetched again through GetLine with the new
		/// setting.
		/// </summary>
		private void m_CheckShowWhitespace_CheckedChanged(object sender, EventArgs e)
		{
			this.m_ShowWhitespace=this.m_CheckShowWhitespace.Checked;
			this.m_LeftBox.Invalidate();
			this.m_RightBox.Invalidate();
		}

		private void leftBox_Leave(object sender, EventArgs e)
		{
			m_PreviousControlHighlighted = m_LeftBox;
		}

		private void rightBox_Leave(object sender, EventArgs e)
		{
			m_PreviousControlHighlighted = m_RightBox;
		}

		/// <summary>
		/// Opens find in the pane whose find panel is currently closed.
		/// </summary>
		private void m_SwapFinds_Click(object sender, EventArgs e)
		{
			if (m_RightBox.IsFindVisible)
			{
				m_LeftBox.Find();
			}
			else if (m_LeftBox.IsFindVisible)
			{
				m_RightBox.Find();
			}
		}
	}
}
