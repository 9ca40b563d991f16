/*
 * Draws a narrow vertical scroll bar that marks where a two-sided comparison differs and lets the
 * user jump through the text by clicking or dragging. DisplayDifferences must run first: it groups
 * the comparison rows into runs of changed rows for each side and stores the region markers.
 * OnPaint scales those runs, the collapsed regions and the thumb onto the client height, using the
 * line count of the attached CollapsibleTextBox. Mouse input maps a y position back to a line and
 * sets Value, which clamps the line, repaints and raises ValueChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.SqlServer.SharedGUI.Colors;
using ZalriLio.SqlServer.SharedGUI.Controls.TextBoxes;

namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Schema
{
	internal class DifferenceScrollBar : Control
	{
		/// <summary>
		/// An inclusive run of comparison-row indices, from Start to End.
		/// </summary>
		private class Block
		{
			public readonly int End;

			public readonly int Start;

			public Block(int start, int end)
			{
				Start = start;
				End = end;
			}
		}

		private readonly List<Block> m_LeftBlocks = new List<Block>();

		private readonly List<Block> m_RightBlocks = new List<Block>();

		private bool m_AllowCollapsing = true;

		private bool m_MouseDown;

		private List<CollapsibleTextBox.RegionMarker> m_RegionMarkers = new List<CollapsibleTextBox.RegionMarker>();

		private int m_Value;

		/// <summary>
		/// Upper bound in pixels for the painted area. When the client is taller than this, markers
		/// are scaled to this height instead of stretching.
		/// </summary>
		public int VirtualCanvasHeight { get; set; } = int.MaxValue;

		/// <summary>
		/// Number of lines in view; it sets the thumb's size and the largest allowed Value.
		/// </summary>
		public int LargeChange { get; set; }

		public bool AllowCollapsing
		{
			get
			{
				return m_AllowCollapsing;
			}
			set
			{
				m_AllowCollapsing = value;
				Invalidate();
			}
		}

		public CollapsibleTextBox CollapsibleTextBox { get; set; }

		public int LineHeight { get; set; } = 13;


		public int Value
		{
			get
			{
				return m_Value;
			}
			set
			{
				// With no attached text box there is no line count to clamp against, so the
				// assignment is ignored.
				if (CollapsibleTextBox == null)
				{
					return;
				}
				int newValue = value;
				if (newValue < 0)
				{
					newValue = 0;
				}
				// Keeps a full page in view: with 100 lines and a LargeChange of 20, Value stops
				// at 80.
				if (newValue > CollapsibleTextBox.LineCount - LargeChange)
				{
					newValue = CollapsibleTextBox.LineCount - LargeChange;
				}
				// The event and the repaint happen only when the value really changes, so dragging
				// over the same line repeatedly stays quiet.
				if (m_Value != newValue)
				{
					m_Value = newValue;
					if (this.ValueChanged != null)
					{
						this.ValueChanged(this, EventArgs.Empty);
					}
					Invalidate();
				}
			}
		}

		public event EventHandler ValueChanged;

		public DifferenceScrollBar()
		{
			SetStyle(ControlStyles.Selectable, false);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
		}

		public void DisplayDifferences(List<ComparisonString> comparisonStrings, List<CollapsibleTextBox.RegionMarker> regionMarkers)
		{
			m_RegionMarkers = regionMarkers;
			m_LeftBlocks.Clear();
			m_RightBlocks.Clear();
			if (comparisonStrings.Count <= 0)
			{
				return;
			}
			int leftStart = -1;
			int rightStart = -1;
			for (int i = 0; i < comparisonStrings.Count; i++)
			{
				// A row joins a run when it differs or is missing on either side. Heading rows are
				// skipped without closing an open run.
				if (comparisonStrings[i].Different || !comparisonStrings[i].LeftStringPresent || !comparisonStrings[i].RightStringPresent)
				{
					if (comparisonStrings[i].IsHeading)
					{
						continue;
					}
					// Each side's run stays open while that side has text and closes at the
					// previous row when it does not. Example: if row 1 differs, row 2 is left-only
					// and row 3 is equal, the result is a left block 1–2 and a right block 1–1.
					if (comparisonStrings[i].LeftStringPresent)
					{
						if (leftStart < 0)
						{
							leftStart = i;
						}
					}
					else if (leftStart >= 0)
					{
						m_LeftBlocks.Add(new Block(leftStart, i - 1));
						leftStart = -1;
					}
					if (comparisonStrings[i].RightStringPresent)
					{
						if (rightStart < 0)
						{
							rightStart = i;
						}
					}
					else if (rightStart >= 0)
					{
						m_RightBlocks.Add(new Block(rightStart, i - 1));
						rightStart = -1;
					}
				}
				else
				{
					if (leftStart >= 0)
					{
						m_LeftBlocks.Add(new Block(leftStart, i - 1));
						leftStart = -1;
					}
					if (rightStart >= 0)
					{
						m_RightBlocks.Add(new Block(rightStart, i - 1));
						rightStart = -1;
					}
				}
			}
			// A run still open at the end extends to the last row.
			if (leftStart >= 0)
			{
				m_LeftBlocks.Add(new Block(leftStart, comparisonStrings.Count - 1));
			}
			if (rightStart >= 0)
			{
				m_RightBlocks.Add(new Block(rightStart, comparisonStrings.Count - 1));
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			Rectangle thumbButtonBounds = GetThumbButtonBounds();
			if (base.ClientRectangle.Width > 0 && base.ClientRectangle.Height > 0)
			{
				graphics.FillRectangle(HoneycombBrushes.Gray1, base.ClientRectangle);
			}
			if (CollapsibleTextBox == null)
			{
				return;
			}
			// The blue thumb is drawn only when it is taller than 2 pixels and the content
			// overflows. A thinner thumb is drawn in black at the end so it stays visible above
			// the markers.
			if (thumbButtonBounds.Height > 2 && base.ClientRectangle.Height - 2 < VirtualCanvasHeight)
			{
				graphics.FillRectangle(HoneycombBrushes.Blue3, thumbButtonBounds);
			}
			if (CollapsibleTextBox.LineCount > 0 && base.ClientRectangle.Width > 2)
			{
				int lineCount = CollapsibleTextBox.LineCount;
				int offset = 1;
				int left = base.ClientRectangle.Left + 1;
				int right = base.ClientRectangle.Right - 1;
				int height = base.ClientRectangle.Height - 2;
				int markerWidth = ((right - left - 3) / 2);
				int width = right - left - 2;
				// When the client is taller than the virtual canvas, markers use the canvas height
				// and drop the 1-pixel inset.
				if (height >= VirtualCanvasHeight)
				{
					offset = 0;
					height = VirtualCanvasHeight;
				}
				if (height > 0)
				{
					foreach (Block leftBlock in m_LeftBlocks)
					{
						int line = CollapsibleTextBox.GetLineFromComparisonStringFromLine(leftBlock.Start);
						if (line >= 0)
						{
							int top = ((height * line) / lineCount) + offset;
							int blockHeight = ((height * (leftBlock.End - leftBlock.Start + 1)) / lineCount) + offset;
							if (blockHeight == 0)
							{
								blockHeight = 1;
							}
							// Left-side runs fill the left half; the right-side runs below use the
							// mirrored slot at the right edge.
							graphics.FillRectangle(UIColors.ScrollbarDifferenceBrush, left + 1, top, markerWidth, blockHeight);
						}
					}
					foreach (Block rightBlock in m_RightBlocks)
					{
						int line = CollapsibleTextBox.GetLineFromComparisonStringFromLine(rightBlock.Start);
						if (line >= 0)
						{
							int top = ((height * line) / lineCount) + offset;
							int blockHeight = ((height * (rightBlock.End - rightBlock.Start + 1)) / lineCount) + offset;
							if (blockHeight == 0)
							{
								blockHeight = 1;
							}
							graphics.FillRectangle(UIColors.ScrollbarDifferenceBrush, right - (markerWidth + 1), top, markerWidth, blockHeight);
						}
					}
					foreach (CollapsibleTextBox.RegionMarker regionMarker in m_RegionMarkers)
					{
						int line = CollapsibleTextBox.GetLineFromComparisonStringFromLine(regionMarker.StartLine);
						bool collapsedState = CollapsibleTextBox.GetCollapsedState(regionMarker.Name);
						// Region markers are drawn only for collapsed regions, and only when
						// collapsing is allowed. They span the full width with a height of two
						// lines, and their colour shows whether the region contains differences.
						if (line >= 0 && collapsedState && m_AllowCollapsing)
						{
							int top = ((height * line) / lineCount) + offset;
							int markerHeight = ((height * 2) / lineCount) + offset;
							if (markerHeight == 0)
							{
								markerHeight = 1;
							}
							if (regionMarker.Different)
							{
								graphics.FillRectangle(UIColors.ScrollbarGroupDifferenceBrush, left + 1, top, width, markerHeight);
							}
							else
							{
								graphics.FillRectangle(UIColors.ScrollbarGroupNoDifferenceBrush, left + 1, top, width, markerHeight);
							}
						}
					}
				}
			}
			if (thumbButtonBounds.Height > 0 && thumbButtonBounds.Height <= 2)
			{
				graphics.FillRectangle(Brushes.Black, thumbButtonBounds);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			MoveToY(e.Y);
			m_MouseDown = true;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (m_MouseDown)
			{
				MoveToY(e.Y);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			m_MouseDown = false;
		}

		private void MoveToY(int y)
		{
			int lineNumberFromY = GetLineNumberFromY(y);
			if (lineNumberFromY >= 0)
			{
				lineNumberFromY -= LargeChange / 2;
				Value = lineNumberFromY;
			}
		}

		private int GetLineNumberFromY(int y)
		{
			// A position outside the client area gives -1, which MoveToY ignores.
			if (y < 0 || y > base.ClientRectangle.Height - 1)
			{
				return -1;
			}
			double height = base.ClientRectangle.Height - 2;
			if (height > VirtualCanvasHeight)
			{
				height = VirtualCanvasHeight;
			}
			int lineCount = CollapsibleTextBox.LineCount;
			if (lineCount < 0)
			{
				lineCount = 0;
			}
			double pixelsPerLine = height / lineCount;
			double offset = 1.0;
			int line = (int)((y - offset) / pixelsPerLine);
			if (line < 0 || line >= CollapsibleTextBox.LineCount)
			{
				line = -1;
			}
			return line;
		}

		private Rectangle GetThumbButtonBounds()
		{
			if (CollapsibleTextBox == null || CollapsibleTextBox.LineCount == 0)
			{
				return Rectangle.Empty;
			}
			int height = base.ClientRectangle.Height - 2;
			int x = base.ClientRectangle.X + 1;
			// The thumb's top and height come from Value and LargeChange scaled over the line
			// count, each plus a 1-pixel inset.
			int y = ((height * Value) / CollapsibleTextBox.LineCount) + 1;
			int width = base.ClientRectangle.Width - 2;
			int thumbHeight = ((height * LargeChange) / CollapsibleTextBox.LineCount) + 1;
			return new Rectangle(x, y, width, thumbHeight);
		}
	}
}
