/*
 * Keeps a step function over a real interval as an ordered linked list of breakpoints. Each
 * segment holds a constant value from its start up to the next breakpoint, and a final end cell
 * marks where the domain stops. Stored positions and values are relative to domainOffset and
 * valueOffset, so shifting the whole function only changes an offset, and every reader adds the
 * offsets back. Cells are walked from FirstCell towards LastCell with GetPrevious and back with
 * GetNext. Combine builds a new function from a sweep over two breakpoint lists, while Merge
 * rewrites this instance in place.
 */
using System;
using System.Text;
using GraphAlgorithms;

namespace App.Geometry
{
	internal class PiecewiseFunction
	{
		/// <summary>
		/// Covers the whole double range with one value; the end cell sits at double.MaxValue.
		/// </summary>
		public PiecewiseFunction(double value)
			: this(double.MinValue, double.MaxValue, value)
		{
		}

		/// <summary>
		/// Builds two cells: a segment starting at min with value, and an end cell at max holding
		/// 0. min == max is accepted and gives an empty domain, which the range queries report as
		/// double.MaxValue.
		/// </summary>
		public PiecewiseFunction(double min, double max, double value)
		{
			if (min > max)
			{
				throw new ArgumentException(string.Concat(new object[] { "min (", min, ") must not be greater than max(", max, ")" }));
			}
			this.cells = new ObjectLinkedList();
			PiecewiseFunction.Segment first = PiecewiseFunction.Segment.Create(min, value);
			first.cell = this.cells.AddFirst(first);
			PiecewiseFunction.Segment last = PiecewiseFunction.Segment.Create(max, 0.0);
			last.cell = this.cells.AddLast(last);
		}

		/// <summary>
		/// Mirror and Combine use this and fill cells directly, with both offsets set to zero.
		/// </summary>
		private PiecewiseFunction()
		{
		}

		/// <summary>
		/// Builds a new function with the old offsets folded into its stored numbers. For example,
		/// [0,2):5, [2,4):7 reversed gives [-4,-2):7, [-2,0):5, because each old segment end,
		/// negated, becomes a new segment start.
		/// </summary>
		public virtual PiecewiseFunction Mirror(bool negateValues, bool reverseDomain)
		{
			ObjectLinkedList list = new ObjectLinkedList();
			if (reverseDomain)
			{
				// Starts at the last real segment, just before the end cell, and walks towards the
				// front.
				for (ChainLink cell = this.cells.LastCell.GetNext(); cell != null; cell = cell.GetNext())
				{
					PiecewiseFunction.Segment segment;
					if (negateValues)
					{
						segment = PiecewiseFunction.Segment.Create(-this.CellEnd(cell), -this.CellValue(cell));
					}
					else
					{
						segment = PiecewiseFunction.Segment.Create(-this.CellEnd(cell), this.CellValue(cell));
					}
					segment.cell = list.AddLast(segment);
				}
				// The negated old Min becomes the new end cell.
				PiecewiseFunction.Segment end = PiecewiseFunction.Segment.Create(-this.Min, 0.0);
				end.cell = list.AddLast(end);
			}
			else
			{
				// Copies every cell, the end cell included, at its real position; when negating,
				// the end cell's value is negated too.
				for (ChainLink cell = this.cells.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					PiecewiseFunction.Segment segment;
					if (negateValues)
					{
						segment = PiecewiseFunction.Segment.Create(this.CellPosition(cell), -this.CellValue(cell));
					}
					else
					{
						segment = PiecewiseFunction.Segment.Create(this.CellPosition(cell), this.CellValue(cell));
					}
					segment.cell = list.AddLast(segment);
				}
			}
			// Offsets are zero because every stored number already includes the old offsets.
			return new PiecewiseFunction
			{
				domainOffset = 0.0,
				valueOffset = 0.0,
				cells = list
			};
		}

		/// <summary>
		/// Lowers this function to at most value on [min, max] by merging under minimum with a
		/// temporary one-segment function. If [min, max] reaches past this domain, the domain grows
		/// and the new part takes value. consume is true since the temporary is discarded, so its
		/// cells may be relinked.
		/// </summary>
		public virtual void ApplyMinRange(double min, double max, double value)
		{
			this.Merge(new PiecewiseFunction(min, max, value), false, true);
		}

		/// <summary>
		/// Same as ApplyMinRange, but it raises the function to at least value, merging under
		/// maximum.
		/// </summary>
		public virtual void ApplyMaxRange(double min, double max, double value)
		{
			this.Merge(new PiecewiseFunction(min, max, value), true, true);
		}

		/// <summary>
		/// Takes other's cell list and both offsets as they stand, so both objects then read the
		/// same breakpoints.
		/// </summary>
		public virtual void CopyFrom(PiecewiseFunction other)
		{
			this.cells = other.cells;
			this.domainOffset = other.domainOffset;
			this.valueOffset = other.valueOffset;
		}

		/// <summary>
		/// Overwrites the value on [min, max] in place, working in stored coordinates after
		/// subtracting domainOffset. The domain grows when the range reaches past Min or Max. For
		/// example, [0,10):3 with [2,5) set to 8 becomes [0,2):3, [2,5):8, [5,10):3.
		/// </summary>
		public virtual void AssignRange(double min, double max, double value)
		{
			ChainLink start;
			ChainLink end;
			// The range covers the whole domain, so the list is rebuilt as one segment and the
			// offsets are reset.
			if (min <= this.Min)
			{
				if (max >= this.Max)
				{
					this.cells.Clear();
					PiecewiseFunction.Segment first = PiecewiseFunction.Segment.Create(min, value);
					first.cell = this.cells.AddFirst(first);
					PiecewiseFunction.Segment last = PiecewiseFunction.Segment.Create(max, 0.0);
					last.cell = this.cells.AddLast(last);
					this.domainOffset = 0.0;
					this.valueOffset = 0.0;
					return;
				}
				// A null start means a new first cell at min is still to be added; end is the
				// segment that contains max.
				start = null;
				max -= this.domainOffset;
				min -= this.domainOffset;
				end = this.CellAt(max);
			}
			else
			{
				min -= this.domainOffset;
				// start is the segment that contains min.
				start = this.CellAt(min);
				if (max >= this.Max)
				{
					// end is the end cell, so moving it to max extends the domain end.
					end = this.cells.LastCell;
					max -= this.domainOffset;
				}
				else
				{
					// Walks forward to the last cell whose position is at most max. If the cell
					// after start already lies past max, end becomes start itself.
					end = start.GetPrevious();
					max -= this.domainOffset;
					while (((PiecewiseFunction.Segment)end.Info).position <= max)
					{
						end = end.GetPrevious();
					}
					end = end.GetNext();
				}
			}
			value -= this.valueOffset;
			// Both bounds fall in one segment. The code treats InsertBefore as placing the new
			// cell right after segment in domain order, so a split at max keeps the old value for
			// the remainder, and a new cell at min is added unless min is exactly the segment
			// start.
			if (start == end)
			{
				PiecewiseFunction.Segment segment = (PiecewiseFunction.Segment)end.Info;
				PiecewiseFunction.Segment split = PiecewiseFunction.Segment.Create(max, segment.value);
				split.cell = this.cells.InsertBefore(split, segment.cell);
				if (segment.position == min)
				{
					segment.value = value;
					return;
				}
				PiecewiseFunction.Segment inserted = PiecewiseFunction.Segment.Create(min, value);
				inserted.cell = this.cells.InsertBefore(inserted, segment.cell);
				return;
			}
			if (null == start)
			{
				PiecewiseFunction.Segment first = PiecewiseFunction.Segment.Create(min, value);
				start = (first.cell = this.cells.AddFirst(first));
			}
			else
			{
				PiecewiseFunction.Segment segment = (PiecewiseFunction.Segment)start.Info;
				if (segment.position == min)
				{
					segment.value = value;
				}
				else
				{
					PiecewiseFunction.Segment inserted = PiecewiseFunction.Segment.Create(min, value);
					start = (inserted.cell = this.cells.InsertBefore(inserted, segment.cell));
				}
			}
			// The segment that contained max now begins at max and keeps its value. When end is
			// the end cell, this sets the domain end.
			if (null != end)
			{
				PiecewiseFunction.Segment endSegment = (PiecewiseFunction.Segment)end.Info;
				endSegment.position = max;
			}
			if (null != start.GetNext() && ((PiecewiseFunction.Segment)start.GetNext().Info).value == ((PiecewiseFunction.Segment)start.Info).value)
			{
				start = start.GetNext();
			}
			// When the segment beginning at max already carries the assigned value, end moves one
			// cell on, so that breakpoint is removed and the two equal runs merge.
			if (null != end && end != this.cells.LastCell && ((PiecewiseFunction.Segment)end.Info).value == value)
			{
				end = end.GetPrevious();
			}
			// Removes the cells after start up to, but not including, end; these breakpoints lie
			// inside the assigned range.
			start = start.GetPrevious();
			while (start != end)
			{
				this.cells.RemoveCell(start);
				start = start.GetPrevious();
			}
		}

		/// <summary>
		/// Shifts every value at once; CellValue and SegmentValue add the offset back when reading.
		/// </summary>
		public virtual void OffsetValues(double offset)
		{
			this.valueOffset += offset;
		}

		/// <summary>
		/// Shifts every breakpoint, the end cell included, at once.
		/// </summary>
		public virtual void OffsetDomain(double offset)
		{
			this.domainOffset += offset;
		}

		public virtual double Min
		{
			get
			{
				return ((PiecewiseFunction.Segment)this.cells.First).position + this.domainOffset;
			}
		}

		public virtual double Max
		{
			get
			{
				return ((PiecewiseFunction.Segment)this.cells.Last).position + this.domainOffset;
			}
		}

		/// <summary>
		/// Gives double.MaxValue when the domain is empty.
		/// </summary>
		public virtual double MinValue
		{
			get
			{
				return this.MinimumValueIn(this.Min, this.Max);
			}
		}

		public virtual double MaxValue
		{
			get
			{
				return this.MaximumValueIn(this.Min, this.Max);
			}
		}

		/// <summary>
		/// A breakpoint belongs to the segment that starts there. At exactly Max the end cell's
		/// stored value is returned; positions outside [Min, Max] throw.
		/// </summary>
		public virtual double ValueAt(double position)
		{
			if (position <= this.Max && position >= this.Min)
			{
				return ((PiecewiseFunction.Segment)this.CellAt(position - this.domainOffset).Info).value + this.valueOffset;
			}
			throw new IndexOutOfRangeException();
		}

		/// <summary>
		/// Returns a new function and reads both inputs without editing them. Its domain spans both
		/// inputs, and any gap between them holds double.MinValue.
		/// </summary>
		public virtual PiecewiseFunction Maximum(PiecewiseFunction other)
		{
			return this.Combine(other, true);
		}

		/// <summary>
		/// Same as Maximum but takes the lower value, and any gap holds double.MaxValue.
		/// </summary>
		public virtual PiecewiseFunction Minimum(PiecewiseFunction other)
		{
			return this.Combine(other, false);
		}

		/// <summary>
		/// Raises this function in place; consume is false, so other's cells are copied and other
		/// is left intact.
		/// </summary>
		public virtual void ApplyMax(PiecewiseFunction other)
		{
			this.Merge(other, true, false);
		}

		public virtual void ApplyMin(PiecewiseFunction other)
		{
			this.Merge(other, false, false);
		}

		/// <summary>
		/// Sweeps both breakpoint lists in position order. It tracks each function's current value
		/// and appends a breakpoint only where the combined value changes. Example under maximum:
		/// [0,4):2 with [2,6):5 gives [0,2):2, [2,6):5.
		/// </summary>
		private PiecewiseFunction Combine(PiecewiseFunction other, bool takeMaximum)
		{
			// limit stands for a function that is not defined at the sweep point, so it never wins
			// against the other function.
			double limit = (takeMaximum ? double.MinValue : double.MaxValue);
			double min = this.Min;
			double otherMin = other.Min;
			ChainLink cell = this.cells.FirstCell;
			ChainLink otherCell = other.cells.FirstCell;
			ObjectLinkedList list = new ObjectLinkedList();
			double value = limit;
			double otherValue = limit;
			// The result starts at whichever function begins first; the other value stays at limit
			// until its first breakpoint is reached.
			if (min <= otherMin)
			{
				PiecewiseFunction.Segment first = PiecewiseFunction.Segment.Create(this.CellPosition(cell), value = this.CellValue(cell));
				first.cell = list.AddLast(first);
				cell = cell.GetPrevious();
			}
			else
			{
				PiecewiseFunction.Segment first = PiecewiseFunction.Segment.Create(other.CellPosition(otherCell), otherValue = other.CellValue(otherCell));
				first.cell = list.AddLast(first);
				otherCell = otherCell.GetPrevious();
			}
			// On equal positions this function's breakpoint is taken first, and the other's then
			// overwrites the same result cell.
			while (null != cell && null != otherCell)
			{
				double position;
				if (this.CellPosition(cell) <= other.CellPosition(otherCell))
				{
					position = this.CellPosition(cell);
					value = this.CellValue(cell);
					cell = cell.GetPrevious();
					// Passing a function's end cell sets its value to limit, so beyond its domain
					// only the other function counts.
					if (null == cell)
					{
						value = limit;
					}
				}
				else
				{
					position = other.CellPosition(otherCell);
					otherValue = other.CellValue(otherCell);
					otherCell = otherCell.GetPrevious();
					if (null == otherCell)
					{
						otherValue = limit;
					}
				}
				double combined = (takeMaximum ? Math.Max(value, otherValue) : Math.Min(value, otherValue));
				// Coincident breakpoints overwrite the last result value, and unchanged values
				// append nothing, so equal neighbouring runs merge.
				if (position == ((PiecewiseFunction.Segment)list.Last).position)
				{
					((PiecewiseFunction.Segment)list.Last).value = combined;
				}
				else if (combined != ((PiecewiseFunction.Segment)list.Last).value)
				{
					PiecewiseFunction.Segment segment = PiecewiseFunction.Segment.Create(position, combined);
					segment.cell = list.AddLast(segment);
				}
			}
			// The other function has ended, so this function's remaining cells are copied
			// unchanged.
			while (null != cell)
			{
				PiecewiseFunction.Segment segment = PiecewiseFunction.Segment.Create(this.CellPosition(cell), this.CellValue(cell));
				segment.cell = list.AddLast(segment);
				cell = cell.GetPrevious();
			}
			// The first leftover breakpoint of other can coincide with the last result breakpoint
			// and then only replaces its value.
			while (null != otherCell)
			{
				if (((PiecewiseFunction.Segment)list.Last).position == other.CellPosition(otherCell))
				{
					((PiecewiseFunction.Segment)list.Last).value = other.CellValue(otherCell);
				}
				else
				{
					PiecewiseFunction.Segment segment = PiecewiseFunction.Segment.Create(other.CellPosition(otherCell), other.CellValue(otherCell));
					segment.cell = list.AddLast(segment);
				}
				otherCell = otherCell.GetPrevious();
			}
			return new PiecewiseFunction
			{
				domainOffset = 0.0,
				valueOffset = 0.0,
				cells = list
			};
		}

		/// <summary>
		/// With a consumable other that has at least as many cells, MergeOnto rebuilds this on
		/// other's list and offsets. Otherwise MergeFrom keeps this list and offsets and pulls
		/// other's breakpoints in.
		/// </summary>
		private void Merge(PiecewiseFunction other, bool takeMaximum, bool consume)
		{
			if (consume && this.cells.Count <= other.cells.Count)
			{
				this.MergeOnto(other, takeMaximum);
				return;
			}
			this.MergeFrom(other, takeMaximum, consume);
		}

		/// <summary>
		/// Merges other into this list in this function's stored coordinates. Other's positions and
		/// values are rebased by subtracting this offsets. When consume is set, other's cells are
		/// unlinked and relinked here instead of copied.
		/// </summary>
		private void MergeFrom(PiecewiseFunction other, bool takeMaximum, bool consume)
		{
			double limit = (takeMaximum ? double.MinValue : double.MaxValue);
			double min = this.Min;
			double otherMin = other.Min;
			double max = this.Max;
			double otherMax = other.Max;
			ObjectLinkedList list = this.cells;
			ChainLink cell = list.FirstCell;
			ChainLink otherCell = other.cells.FirstCell;
			ObjectLinkedList result = new ObjectLinkedList();
			double value = limit;
			double otherValue = limit;
			// Other lies wholly after this domain: this end cell becomes a gap segment holding
			// limit, and other's cells follow.
			if (max < otherMin)
			{
				((PiecewiseFunction.Segment)list.Last).value = limit - this.valueOffset;
				while (otherCell != null)
				{
					ChainLink moved = otherCell;
					otherCell = otherCell.GetPrevious();
					if (consume)
					{
						other.cells.RemoveCell(moved);
						PiecewiseFunction.Segment segment = (PiecewiseFunction.Segment)moved.Info;
						segment.value = other.CellValue(moved) - this.valueOffset;
						segment.position = other.CellPosition(moved) - this.domainOffset;
						list.RelinkLast(moved);
					}
					else
					{
						PiecewiseFunction.Segment segment = PiecewiseFunction.Segment.Create(other.CellPosition(moved) - this.domainOffset, other.CellValue(moved) - this.valueOffset);
						segment.cell = list.AddLast(segment);
					}
				}
				return;
			}
			// Other lies wholly before this domain: its cells come first, and its end cell turns
			// into a limit gap before this list is appended.
			if (otherMax < min)
			{
				while (otherCell != null)
				{
					ChainLink moved = otherCell;
					otherCell = otherCell.GetPrevious();
					double movedValue = ((otherCell == null) ? limit : other.CellValue(moved));
					if (consume)
					{
						other.cells.RemoveCell(moved);
						PiecewiseFunction.Segment segment = (PiecewiseFunction.Segment)moved.Info;
						segment.value = movedValue - this.valueOffset;
						segment.position = other.CellPosition(moved) - this.domainOffset;
						result.RelinkLast(moved);
					}
					else
					{
						PiecewiseFunction.Segment segment = PiecewiseFunction.Segment.Create(other.CellPosition(moved) - this.domainOffset, movedValue - this.valueOffset);
						segment.cell = result.AddLast(segment);
					}
				}
				result.AppendList(list);
				this.cells = result;
				return;
			}
			// This function starts first. Its breakpoints before otherMin need no combining and
			// are moved to result unchanged.
			if (min <= otherMin)
			{
				// The walk starts from whichever end of this list is nearer otherMin in domain
				// distance.
				if (Math.Abs(min - otherMin) < Math.Abs(max - otherMin))
				{
					ChainLink moved = cell;
					cell = cell.GetPrevious();
					value = this.CellValue(moved);
					list.RemoveCell(moved);
					result.RelinkLast(moved);
					ChainLink stop = list.LastCell;
					while (cell != stop)
					{
						if (this.CellPosition(cell) >= otherMin)
						{
							break;
						}
						moved = cell;
						cell = cell.GetPrevious();
						list.RemoveCell(moved);
						result.RelinkLast(moved);
					}
					// value is this function's value just before otherMin, taken from the last
					// moved segment.
					value = ((cell == null) ? limit : this.CellValue(result.LastCell));
				}
				else
				{
					// Moves the whole list to result, then hands cells at or after otherMin back
					// to the front of list, starting from the end.
					result.AppendList(list);
					cell = result.LastCell;
					ChainLink moved = cell;
					cell = cell.GetNext();
					result.RemoveCell(moved);
					list.RelinkFirst(moved);
					ChainLink stop = result.FirstCell;
					while (cell != stop)
					{
						if (this.CellPosition(cell) < otherMin)
						{
							break;
						}
						moved = cell;
						cell = cell.GetNext();
						result.RemoveCell(moved);
						list.RelinkFirst(moved);
					}
					// cell becomes the first breakpoint at or after otherMin, where the combined
					// sweep begins.
					cell = moved;
					value = this.CellValue(result.LastCell);
				}
			}
			else
			{
				// Other starts first, so its first breakpoint opens the result.
				PiecewiseFunction.Segment first = PiecewiseFunction.Segment.Create(other.CellPosition(otherCell) - this.domainOffset, (otherValue = other.CellValue(otherCell)) - this.valueOffset);
				first.cell = result.AddLast(first);
				otherCell = otherCell.GetPrevious();
			}
			// This function's cells keep their stored position and only get the combined value; on
			// equal positions this function goes first.
			while (cell != null && otherCell != null)
			{
				if (this.CellPosition(cell) <= other.CellPosition(otherCell))
				{
					value = this.CellValue(cell);
					ChainLink moved = cell;
					cell = cell.GetPrevious();
					if (cell == null)
					{
						value = limit;
					}
					double combined = (takeMaximum ? Math.Max(value, otherValue) : Math.Min(value, otherValue));
					list.RemoveCell(moved);
					// The cell is unlinked anyway and only relinked when the combined value
					// changes, so equal runs collapse.
					if (((PiecewiseFunction.Segment)result.Last).value != combined - this.valueOffset)
					{
						((PiecewiseFunction.Segment)moved.Info).value = combined - this.valueOffset;
						result.RelinkLast(moved);
					}
				}
				else
				{
					double position = other.CellPosition(otherCell);
					otherValue = other.CellValue(otherCell);
					ChainLink moved = otherCell;
					otherCell = otherCell.GetPrevious();
					if (otherCell == null)
					{
						otherValue = limit;
					}
					double combined = (takeMaximum ? Math.Max(value, otherValue) : Math.Min(value, otherValue));
					// Coincides with the last result breakpoint, so only that value is replaced.
					if (((PiecewiseFunction.Segment)result.Last).position == position - this.domainOffset)
					{
						((PiecewiseFunction.Segment)result.Last).value = combined - this.valueOffset;
					}
					else if (((PiecewiseFunction.Segment)result.Last).value != combined - this.valueOffset)
					{
						if (consume)
						{
							other.cells.RemoveCell(moved);
							PiecewiseFunction.Segment segment = (PiecewiseFunction.Segment)moved.Info;
							segment.value = combined - this.valueOffset;
							segment.position = position - this.domainOffset;
							result.RelinkLast(moved);
						}
						else
						{
							PiecewiseFunction.Segment segment = PiecewiseFunction.Segment.Create(position - this.domainOffset, combined - this.valueOffset);
							segment.cell = result.AddLast(segment);
						}
					}
				}
			}
			// Other has ended, so this function's remaining cells already hold the right stored
			// values.
			if (cell != null)
			{
				result.AppendList(list);
			}
			// Other's leftover cells are rebased into this coordinates; one at the last result
			// position only updates its value.
			while (otherCell != null)
			{
				if (((PiecewiseFunction.Segment)result.Last).position == other.CellPosition(otherCell) - this.domainOffset)
				{
					((PiecewiseFunction.Segment)result.Last).value = other.CellValue(otherCell) - this.valueOffset;
					otherCell = otherCell.GetPrevious();
				}
				else
				{
					ChainLink moved = otherCell;
					otherCell = otherCell.GetPrevious();
					if (consume)
					{
						other.cells.RemoveCell(moved);
						PiecewiseFunction.Segment segment = (PiecewiseFunction.Segment)moved.Info;
						segment.value = other.CellValue(moved) - this.valueOffset;
						segment.position = other.CellPosition(moved) - this.domainOffset;
						result.RelinkLast(moved);
					}
					else
					{
						PiecewiseFunction.Segment segment = PiecewiseFunction.Segment.Create(other.CellPosition(moved) - this.domainOffset, other.CellValue(moved) - this.valueOffset);
						segment.cell = result.AddLast(segment);
					}
				}
			}
			this.cells = result;
		}

		/// <summary>
		/// Rebuilds this function on other's cell list, rebasing this breakpoints into other's
		/// stored coordinates, and finally adopts other's offsets. Other's list is taken apart and
		/// relinked into the result. Ties in the sweep take other's breakpoint first.
		/// </summary>
		private void MergeOnto(PiecewiseFunction other, bool takeMaximum)
		{
			double limit = (takeMaximum ? double.MinValue : double.MaxValue);
			double min = this.Min;
			double otherMin = other.Min;
			double max = this.Max;
			double otherMax = other.Max;
			ObjectLinkedList list = this.cells;
			ObjectLinkedList otherList = other.cells;
			ChainLink cell = list.FirstCell;
			ChainLink otherCell = otherList.FirstCell;
			ObjectLinkedList result = new ObjectLinkedList();
			double value = limit;
			double otherValue = limit;
			// This lies wholly before other: each cell is rebased in place, the end cell becomes a
			// limit gap, and other's list is appended.
			if (max < otherMin)
			{
				while (cell != null)
				{
					ChainLink moved = cell;
					cell = cell.GetPrevious();
					double movedValue = ((cell == null) ? limit : this.CellValue(moved));
					PiecewiseFunction.Segment segment = (PiecewiseFunction.Segment)moved.Info;
					segment.value = movedValue - other.valueOffset;
					segment.position = this.CellPosition(moved) - other.domainOffset;
				}
				list.AppendList(otherList);
				// Offsets change only after the rebasing, because CellValue and CellPosition on
				// this cells read the old offsets.
				this.valueOffset = other.valueOffset;
				this.domainOffset = other.domainOffset;
				return;
			}
			// Other lies wholly before this: other's end cell becomes a limit gap, followed by
			// this function's rebased cells.
			if (otherMax < min)
			{
				result.AppendList(otherList);
				((PiecewiseFunction.Segment)result.Last).value = limit - other.valueOffset;
				while (cell != null)
				{
					ChainLink moved = cell;
					cell = cell.GetPrevious();
					PiecewiseFunction.Segment segment = (PiecewiseFunction.Segment)moved.Info;
					segment.value = this.CellValue(moved) - other.valueOffset;
					segment.position = this.CellPosition(moved) - other.domainOffset;
					result.RelinkLast(moved);
				}
				this.cells = result;
				this.valueOffset = other.valueOffset;
				this.domainOffset = other.domainOffset;
				return;
			}
			// Other starts first, so its breakpoints before min are moved to result, walking from
			// whichever end of its list is nearer min.
			if (otherMin <= min)
			{
				if (Math.Abs(min - otherMin) < Math.Abs(otherMax - min))
				{
					ChainLink moved = otherCell;
					otherCell = otherCell.GetPrevious();
					otherValue = other.CellValue(moved);
					otherList.RemoveCell(moved);
					result.RelinkLast(moved);
					ChainLink stop = otherList.LastCell;
					while (otherCell != stop)
					{
						if (other.CellPosition(otherCell) >= min)
						{
							break;
						}
						moved = otherCell;
						otherCell = otherCell.GetPrevious();
						otherList.RemoveCell(moved);
						result.RelinkLast(moved);
					}
					otherValue = ((otherCell == null) ? limit : other.CellValue(result.LastCell));
				}
				else
				{
					result.AppendList(otherList);
					otherCell = result.LastCell;
					ChainLink moved = otherCell;
					otherCell = otherCell.GetNext();
					result.RemoveCell(moved);
					otherList.RelinkFirst(moved);
					ChainLink stop = result.FirstCell;
					while (otherCell != stop)
					{
						if (other.CellPosition(otherCell) < min)
						{
							break;
						}
						moved = otherCell;
						otherCell = otherCell.GetNext();
						result.RemoveCell(moved);
						otherList.RelinkFirst(moved);
					}
					otherCell = moved;
					otherValue = other.CellValue(result.LastCell);
				}
			}
			else
			{
				// This starts first, so its first breakpoint, rebased, opens the result.
				PiecewiseFunction.Segment first = PiecewiseFunction.Segment.Create(this.CellPosition(cell) - other.domainOffset, (value = this.CellValue(cell)) - other.valueOffset);
				first.cell = result.AddLast(first);
				cell = cell.GetPrevious();
			}
			while (cell != null && otherCell != null)
			{
				if (other.CellPosition(otherCell) <= this.CellPosition(cell))
				{
					otherValue = other.CellValue(otherCell);
					ChainLink moved = otherCell;
					otherCell = otherCell.GetPrevious();
					if (otherCell == null)
					{
						otherValue = limit;
					}
					double combined = (takeMaximum ? Math.Max(value, otherValue) : Math.Min(value, otherValue));
					otherList.RemoveCell(moved);
					if (((PiecewiseFunction.Segment)result.Last).value != combined - other.valueOffset)
					{
						((PiecewiseFunction.Segment)moved.Info).value = combined - other.valueOffset;
						result.RelinkLast(moved);
					}
				}
				else
				{
					double position = this.CellPosition(cell);
					value = this.CellValue(cell);
					ChainLink moved = cell;
					cell = cell.GetPrevious();
					if (cell == null)
					{
						value = limit;
					}
					double combined = (takeMaximum ? Math.Max(value, otherValue) : Math.Min(value, otherValue));
					if (((PiecewiseFunction.Segment)result.Last).position == position - other.domainOffset)
					{
						((PiecewiseFunction.Segment)result.Last).value = combined - other.valueOffset;
					}
					else if (((PiecewiseFunction.Segment)result.Last).value != combined - other.valueOffset)
					{
						PiecewiseFunction.Segment segment = (PiecewiseFunction.Segment)moved.Info;
						segment.value = combined - other.valueOffset;
						segment.position = position - other.domainOffset;
						result.RelinkLast(moved);
					}
				}
			}
			// This function has ended, so other's remaining cells are already in the right stored
			// form.
			if (otherCell != null)
			{
				result.AppendList(other.cells);
			}
			while (cell != null)
			{
				if (((PiecewiseFunction.Segment)result.Last).position == this.CellPosition(cell) - other.domainOffset)
				{
					((PiecewiseFunction.Segment)result.Last).value = this.CellValue(cell) - other.valueOffset;
					cell = cell.GetPrevious();
				}
				else
				{
					ChainLink moved = cell;
					cell = cell.GetPrevious();
					PiecewiseFunction.Segment segment = (PiecewiseFunction.Segment)moved.Info;
					segment.value = this.CellValue(moved) - other.valueOffset;
					segment.position = this.CellPosition(moved) - other.domainOffset;
					result.RelinkLast(moved);
				}
			}
			// The offsets are adopted last, since every step above read this cells with the old
			// offsets.
			this.cells = result;
			this.valueOffset = other.valueOffset;
			this.domainOffset = other.domainOffset;
		}

		/// <summary>
		/// Real value is stored value plus valueOffset.
		/// </summary>
		private double CellValue(ChainLink cell)
		{
			return ((PiecewiseFunction.Segment)cell.Info).value + this.valueOffset;
		}

		private double CellPosition(ChainLink cell)
		{
			return ((PiecewiseFunction.Segment)cell.Info).position + this.domainOffset;
		}

		/// <summary>
		/// A segment ends where the following cell starts; the end cell has none, so it throws.
		/// </summary>
		private double CellEnd(ChainLink cell)
		{
			if (cell.GetPrevious() == null)
			{
				throw new ArgumentException("Cell is unbound!");
			}
			return ((PiecewiseFunction.Segment)cell.GetPrevious().Info).position + this.domainOffset;
		}

		/// <summary>
		/// Takes a stored position and scans from the front; it returns null outside the stored
		/// range and the end cell at exactly the last position. With breakpoints 0, 2 and end 5,
		/// position 2 gives the cell at 2, so a breakpoint belongs to the segment it starts.
		/// </summary>
		private ChainLink CellAt(double position)
		{
			ChainLink cell = this.cells.FirstCell;
			double first = ((PiecewiseFunction.Segment)cell.Info).position;
			double last = ((PiecewiseFunction.Segment)this.cells.Last).position;
			if (position >= first && position <= last)
			{
				if (position == last)
				{
					return this.cells.LastCell;
				}
				double nextPosition = ((PiecewiseFunction.Segment)cell.GetPrevious().Info).position;
				while (position >= nextPosition)
				{
					cell = cell.GetPrevious();
					nextPosition = ((PiecewiseFunction.Segment)cell.GetPrevious().Info).position;
				}
				return cell;
			}
			return null;
		}

		public virtual double SegmentValue(PiecewiseFunction.Segment segment)
		{
			return this.valueOffset + segment.value;
		}

		public virtual double SegmentPosition(PiecewiseFunction.Segment segment)
		{
			return segment.position + this.domainOffset;
		}

		/// <summary>
		/// Takes a real position and returns the segment that contains it.
		/// </summary>
		public virtual PiecewiseFunction.Segment SegmentAt(double position)
		{
			return (PiecewiseFunction.Segment)this.CellAt(position - this.domainOffset).Info;
		}

		public virtual double SegmentEnd(PiecewiseFunction.Segment segment)
		{
			if (segment.cell.GetPrevious() == null)
			{
				throw new ArgumentException("Segment is unbound!");
			}
			return ((PiecewiseFunction.Segment)segment.cell.GetPrevious().Info).position + this.domainOffset;
		}

		public virtual PiecewiseFunction.Segment FirstSegment()
		{
			ChainLink cell = this.cells.FirstCell;
			if (cell != null)
			{
				return (PiecewiseFunction.Segment)cell.Info;
			}
			return null;
		}

		/// <summary>
		/// Returns the last real segment, the one just before the end cell.
		/// </summary>
		public virtual PiecewiseFunction.Segment LastSegment()
		{
			ChainLink cell = this.cells.LastCell.GetNext();
			return (PiecewiseFunction.Segment)cell.Info;
		}

		/// <summary>
		/// Steps towards the front; returns null at the first segment.
		/// </summary>
		public virtual PiecewiseFunction.Segment PreviousSegment(PiecewiseFunction.Segment segment)
		{
			if (segment.cell.GetNext() != null)
			{
				return (PiecewiseFunction.Segment)segment.cell.GetNext().Info;
			}
			return null;
		}

		/// <summary>
		/// Returns null instead of the end cell, so walks stop at the last real segment.
		/// </summary>
		public virtual PiecewiseFunction.Segment NextSegment(PiecewiseFunction.Segment segment)
		{
			if (segment.cell.GetPrevious() != this.cells.LastCell)
			{
				return (PiecewiseFunction.Segment)segment.cell.GetPrevious().Info;
			}
			return null;
		}

		/// <summary>
		/// Returns double.MaxValue for an empty domain or an empty or reversed range, and
		/// double.MinValue when the range misses the domain. For [0,2):1, [2,5):4, [5,8):3 and the
		/// range (3, 6), the walk starts in [2,5), then visits [5,8), and returns 4.
		/// </summary>
		public virtual double MaximumValueIn(double from, double to)
		{
			double min = this.Min;
			double max = this.Max;
			if (max <= min)
			{
				return double.MaxValue;
			}
			if (!(to > from))
			{
				return double.MaxValue;
			}
			double start = Math.Max(min, from);
			double end = Math.Min(max, to);
			if (start >= end)
			{
				return double.MinValue;
			}
			double position = start;
			PiecewiseFunction.Segment segment;
			// The walk starts at the segment holding the clamped start, or at the first segment
			// when the range begins at or before Min.
			if (min == from)
			{
				segment = this.FirstSegment();
			}
			else if (min < from)
			{
				segment = this.SegmentAt(position);
			}
			else
			{
				segment = this.FirstSegment();
			}
			double maximum = double.MinValue;
			while (position < end)
			{
				// Guards against standing on the end cell, which has no value of its own to count.
				if ((object)segment == this.cells.Last)
				{
					break;
				}
				maximum = Math.Max(maximum, this.SegmentValue(segment));
				position = this.SegmentEnd(segment);
				segment = this.NextSegment(segment);
			}
			return maximum;
		}

		/// <summary>
		/// Same walk as MaximumValueIn, but a range that misses the domain also returns
		/// double.MaxValue.
		/// </summary>
		public virtual double MinimumValueIn(double from, double to)
		{
			double min = this.Min;
			double max = this.Max;
			if (max <= min)
			{
				return double.MaxValue;
			}
			if (!(to > from))
			{
				return double.MaxValue;
			}
			double start = Math.Max(min, from);
			double end = Math.Min(max, to);
			if (start >= end)
			{
				return double.MaxValue;
			}
			double position = start;
			PiecewiseFunction.Segment segment;
			if (min == from)
			{
				segment = this.FirstSegment();
			}
			else if (min < from)
			{
				segment = this.SegmentAt(position);
			}
			else
			{
				segment = this.FirstSegment();
			}
			double minimum = double.MaxValue;
			while (position < end)
			{
				if ((object)segment == this.cells.Last)
				{
					break;
				}
				minimum = Math.Min(minimum, this.SegmentValue(segment));
				position = this.SegmentEnd(segment);
				segment = this.NextSegment(segment);
			}
			return minimum;
		}

		/// <summary>
		/// Smallest value of other minus this over the overlap of both domains. Either domain
		/// empty, or no overlap, gives double.MaxValue. For this [0,4):2 and other [0,2):5,
		/// [2,4):3, the differences are 3 and 1, so the result is 1.
		/// </summary>
		public virtual double MinimumDifference(PiecewiseFunction other)
		{
			double min = this.Min;
			double otherMin = other.Min;
			double max = this.Max;
			double otherMax = other.Max;
			if (max <= min)
			{
				return double.MaxValue;
			}
			if (!(otherMax > otherMin))
			{
				return double.MaxValue;
			}
			double start = Math.Max(min, otherMin);
			double end = Math.Min(max, otherMax);
			if (start >= end)
			{
				return double.MaxValue;
			}
			double position = start;
			PiecewiseFunction.Segment segment;
			PiecewiseFunction.Segment otherSegment;
			if (min == otherMin)
			{
				segment = this.FirstSegment();
				otherSegment = other.FirstSegment();
			}
			else if (min < otherMin)
			{
				segment = this.SegmentAt(position);
				otherSegment = other.FirstSegment();
			}
			else
			{
				segment = this.FirstSegment();
				otherSegment = other.SegmentAt(position);
			}
			double difference = double.MaxValue;
			while (position < end)
			{
				difference = Math.Min(difference, other.SegmentValue(otherSegment) - this.SegmentValue(segment));
				// Steps past whichever segment ends first. On a tie both functions advance
				// together.
				if (other.SegmentEnd(otherSegment) < this.SegmentEnd(segment))
				{
					position = other.SegmentEnd(otherSegment);
					otherSegment = other.NextSegment(otherSegment);
				}
				else
				{
					position = this.SegmentEnd(segment);
					if (other.SegmentEnd(otherSegment) == position)
					{
						otherSegment = other.NextSegment(otherSegment);
					}
					segment = this.NextSegment(segment);
				}
			}
			return difference;
		}

		/// <summary>
		/// Writes one line per real segment as start, end and value; the end cell produces no line.
		/// </summary>
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder(this.cells.Count * 20);
			for (PiecewiseFunction.Segment segment = (PiecewiseFunction.Segment)this.cells.First; segment != null; segment = this.NextSegment(segment))
			{
				stringBuilder.Append(this.SegmentPosition(segment)).Append(" -> ").Append(this.SegmentEnd(segment))
					.Append(" : ")
					.Append(this.SegmentValue(segment));
				stringBuilder.Append('\n');
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Moves breakpoints outward. The first segment start shifts left by before and the end
		/// cell shifts right by after. An inner breakpoint shifts left by before when the step into
		/// it matches ascending (a rise when true), otherwise right by after. With ascending true
		/// and before = after = 1, [0,2):1, [2,4):3, [4,6):2 becomes [-1,1):1, [1,5):3, [5,7):2.
		/// </summary>
		public virtual void TranslateSegments(double before, double after, bool ascending)
		{
			PiecewiseFunction.Segment first = this.FirstSegment();
			first.position -= before;
			PiecewiseFunction.Segment current = first;
			while (current.Next() != null)
			{
				if (ascending == current.Next().value > current.value)
				{
					current.Next().position -= before;
				}
				else
				{
					current.Next().position += after;
				}
				current = current.Next();
			}
			current = (PiecewiseFunction.Segment)this.cells.Last;
			current.position += after;
			// Moved breakpoints may now cross. A cell at or before the last kept breakpoint is
			// removed, and its value is given to that earlier cell.
			ChainLink firstCell = this.cells.FirstCell;
			current = (PiecewiseFunction.Segment)firstCell.Info;
			int count = this.cells.Count;
			for (ChainLink cell = firstCell.GetPrevious(); cell != null; cell = cell.GetPrevious())
			{
				PiecewiseFunction.Segment segment = (PiecewiseFunction.Segment)cell.Info;
				if (segment.position <= current.position)
				{
					current.value = segment.value;
					this.cells.RemoveCell(cell);
				}
				else
				{
					current = segment;
				}
			}
			// This runs only when cells were removed: it drops breakpoints whose value equals the
			// previous kept segment's value, keeping the end cell.
			if (count != this.cells.Count)
			{
				firstCell = this.cells.FirstCell;
				current = (PiecewiseFunction.Segment)firstCell.Info;
				for (ChainLink cell = firstCell.GetPrevious(); cell != null; cell = cell.GetPrevious())
				{
					PiecewiseFunction.Segment segment = (PiecewiseFunction.Segment)cell.Info;
					if (cell != this.cells.LastCell && segment.value == current.value)
					{
						this.cells.RemoveCell(cell);
					}
					else
					{
						current = segment;
					}
				}
			}
		}

		/// <summary>
		/// Ordered from domain start to end; the last cell is the end marker, so n cells describe n
		/// - 1 segments.
		/// </summary>
		private ObjectLinkedList cells;

		private double valueOffset;

		private double domainOffset;

		/// <summary>
		/// A segment start and its value in stored coordinates, plus the list cell that holds it,
		/// used for navigation.
		/// </summary>
		public class Segment
		{
			internal static PiecewiseFunction.Segment Create(double position, double value)
			{
				return new PiecewiseFunction.Segment(position, value);
			}

			internal Segment(double position, double value)
			{
				this.position = position;
				this.value = value;
			}

			public PiecewiseFunction.Segment Previous()
			{
				if (this.cell.GetNext() != null)
				{
					return (PiecewiseFunction.Segment)this.cell.GetNext().Info;
				}
				return null;
			}

			/// <summary>
			/// Returns null for the last real segment as well as for the end cell, so callers never
			/// step onto the end marker.
			/// </summary>
			public PiecewiseFunction.Segment Next()
			{
				if (this.cell.GetPrevious() != null && this.cell.GetPrevious().GetPrevious() != null)
				{
					return (PiecewiseFunction.Segment)this.cell.GetPrevious().Info;
				}
				return null;
			}

			internal ChainLink cell;

			internal double value;

			internal double position;
		}
	}
}
