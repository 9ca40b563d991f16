/*
 * Keeps a list selection to a single contiguous range between an anchor and a lead index. Every
 * change is routed through SetSelectionInterval, which writes min, max, anchor and lead, then
 * raises a selection change for the new range. When the base class moves the anchor or lead, the
 * handlers reapply the interval. The changing flag stops them from re-entering while this class
 * writes those values itself. Insertions and removals of list indices shift, trim or clear the
 * range.
 */
using System;
using System.Windows.Forms;

namespace ZalriLio.Shared.ComponentModel
{
    /// <summary>
    ///     A <see cref="ListSelectionModel"/> that allows selections to consist of a single interval.
    /// </summary>
    public class SingleIntervalListSelectionModel : AbstractListSelectionModel
    {
        /// <summary>
        /// True only while SetSelectionInterval or ClearSelection write anchor, lead, min and max,
        /// so the anchor and lead handlers return early.
        /// </summary>
        private bool changing;

        public SingleIntervalListSelectionModel() : this(0)
		{
		}


		public SingleIntervalListSelectionModel(int length) : base(length)
		{
            // These handlers keep the range consistent when anchor, lead or list length change
            // outside SetSelectionInterval.
            AnchorChange += new AnchorChangeHandler(_AnchorChange);
            LeadChange += new LeadChangeHandler(_LeadChange);
            IndexIntervalInsertion += new IndexIntervalInsertionHandler(_IndexIntervalInsertion);
            IndexIntervalRemoval += new IndexIntervalRemovalHandler(_IndexIntervalRemoval);
		}
        
		
		/// <summary>
		/// Copies only the source's lead index, so the new model starts with at most one selected
		/// item.
		/// </summary>
		public SingleIntervalListSelectionModel(ListSelectionModel source, int length) : this(length)
		{
            if (!source.IsSelectionEmpty)
            {
                SetSelectionInterval(source.LeadSelectionIndex, source.LeadSelectionIndex);
            }
		}

		
        /// <summary>
        /// Rebuilds the range from the anchor to the current lead after an outside anchor change.
        /// </summary>
        private void _AnchorChange(object sender, EventArgs e)
        {
            if (changing)
            {
                return;
            }

            SetSelectionInterval(AnchorSelectionIndex, LeadSelectionIndex);
        }


        /// <summary>
        /// Rebuilds the range from the anchor to the new lead after an outside lead change.
        /// </summary>
        private void _LeadChange(object sender, EventArgs e)
        {
            if (changing)
            {
                return;
            }

            SetSelectionInterval(AnchorSelectionIndex, LeadSelectionIndex);
        }

        
        /// <summary>
        /// An empty selection is skipped. An insertion before the range, or exactly at its start
        /// with Before set, shifts the whole range: 5..8 with 2 inserted at 3 becomes 7..10. An
        /// insertion inside the range cuts it at that point and keeps the side holding the lead.
        /// With Before set at index 0 on that side, the selection is cleared. Insertions after the
        /// range change nothing.
        /// </summary>
        private void _IndexIntervalInsertion(object sender, InsertIndexIntervalEventArgs e)
        {
            if (MinSelectionIndex < 0)
            {
                return;
            }
            
            if (e.Index < MinSelectionIndex || (e.Before && e.Index == MinSelectionIndex))
            {
                SetSelectionInterval(MinSelectionIndex + e.Length, MaxSelectionIndex + e.Length);
                return;
            }
            
            if (e.Index < MaxSelectionIndex || (e.Before && e.Index == MaxSelectionIndex))
            {
                if (MaxSelectionIndex == LeadSelectionIndex)
                {
                    if (e.Before)
                    {
                        SetSelectionInterval(e.Index + e.Length, MaxSelectionIndex + e.Length);
                    }
                    else
                    {
                        SetSelectionInterval(e.Index + e.Length + 1, MaxSelectionIndex + e.Length);
                    }
                }
                else
                {
                    if (e.Before)
                    {
                        if (e.Index > 0)
                        {
                            SetSelectionInterval(e.Index - 1, LeadSelectionIndex);
                        }
                        else
                        {
                            ClearSelection();
                        }
                    }
                    else
                    {
                        SetSelectionInterval(e.Index, LeadSelectionIndex);
                    }
                }
            }
        }


        /// <summary>
        /// A removal covering the whole range clears it. If it covers the lead or the anchor, that
        /// end moves just outside the removed block. A block entirely before the range shifts it
        /// down by the count removed: 10..12 with 2..4 removed becomes 7..9. A block strictly
        /// inside shrinks the max by that count. Removals after the range change nothing.
        /// </summary>
        private void _IndexIntervalRemoval(object sender, RemoveIndexIntervalEventArgs e)
        {
            if (MinSelectionIndex < 0)
            {
                return;
            }

            if (e.FirstIndex <= MinSelectionIndex && e.LastIndex >= MaxSelectionIndex)
            {
                ClearSelection();
                return;
            }

            if (e.FirstIndex <= LeadSelectionIndex && e.LastIndex >= LeadSelectionIndex)
            {
                if (AnchorSelectionIndex < e.FirstIndex)
                {
                    SetSelectionInterval(AnchorSelectionIndex, e.FirstIndex - 1);
                }
                else
                {
                    SetSelectionInterval(AnchorSelectionIndex, e.LastIndex + 1);
                }
                return;
            }

            if (e.FirstIndex <= AnchorSelectionIndex && e.LastIndex >= AnchorSelectionIndex)
            {
                if (LeadSelectionIndex < e.FirstIndex)
                {
                    SetSelectionInterval(e.FirstIndex - 1, LeadSelectionIndex);
                }
                else
                {
                    SetSelectionInterval(e.LastIndex + 1, LeadSelectionIndex);
                }
                return;
            }

            if (e.LastIndex < MinSelectionIndex)
            {
                int diff = e.LastIndex - e.FirstIndex + 1;
                SetSelectionInterval(MinSelectionIndex - diff, MaxSelectionIndex - diff);
                return;
            }

            if (e.FirstIndex > MinSelectionIndex && e.LastIndex < MaxSelectionIndex)
            {
                SetSelectionInterval(MinSelectionIndex, MaxSelectionIndex - (e.LastIndex - e.FirstIndex + 1));
                return;
            }
        }

        
        /// <summary>
        /// True when either index lies inside the range or one step beyond an end. For a range of
        /// 5..8, indices 4 and 9 qualify but 10 does not. An empty selection gives false.
        /// </summary>
        private bool _IsSurroundedByIndecies(int index0, int index1)
        {
            return (MinSelectionIndex >= 0 && MaxSelectionIndex >= 0 &&
                ((index0 >= MinSelectionIndex - 1 && index0 <= MaxSelectionIndex + 1) ||
                (index1 >= MinSelectionIndex - 1 && index1 <= MaxSelectionIndex + 1)));
        }
        
        
        /// <see cref="ListSelectionModel.AddSelectionInterval"/>
        public override void AddSelectionInterval(int index0, int index1)
        {
            CheckIndexInRange(index0);
            CheckIndexInRange(index1);

            // A touching interval extends the range from the current anchor to index1, so 5..8
            // with anchor 5 plus 9..9 becomes 5..9. Anything else replaces the selection.
            if (_IsSurroundedByIndecies(index0, index1))
            {
                SetSelectionInterval(AnchorSelectionIndex, index1);
            }
            else
            {
                SetSelectionInterval(index0, index1);
            }
        }


        /// <summary>
        /// True when either endpoint falls inside the current range.
        /// </summary>
        private bool _IsInclusivelyBetween(int index0, int index1)
        {
            return (MinSelectionIndex <= index0 && MaxSelectionIndex >= index0) ||
                (MinSelectionIndex <= index1 && MaxSelectionIndex >= index1);
        }

        
        /// <see cref="ListSelectionModel.RemoveSelectionInterval"/>
        public override void RemoveSelectionInterval(int index0, int index1)
        {
            CheckIndexInRange(index0);
            CheckIndexInRange(index1);

            if (!_IsInclusivelyBetween(index0, index1))
            {
                return;
            }

            int _index0 = Math.Min(index0, index1);
    		int _index1 = Math.Max(index0, index1);

            // Removing a block that covers the whole range clears it.
            if (_index0 <= MinSelectionIndex && _index1 >= MaxSelectionIndex)
            {
                ClearSelection();
            }
            else if (_index0 > MinSelectionIndex && _index1 < MaxSelectionIndex)
            {
                // A hole strictly inside the range keeps only the part on the lead's side: 2..9
                // with lead 2, minus 5..6, becomes 2..4.
                if (LeadSelectionIndex == MinSelectionIndex)
                {
                    SetSelectionInterval(LeadSelectionIndex, _index0 - 1);
                }
                else
                {
                    SetSelectionInterval(LeadSelectionIndex, _index1 + 1);
                }
            }
            else if (_index0 > MinSelectionIndex)
            {
                SetSelectionInterval(MaxSelectionIndex, _index1 + 1);
            }
            else if (_index1 < MaxSelectionIndex)
            {
                SetSelectionInterval(MinSelectionIndex, _index0 - 1);
            }
        }


        /// <see cref="ListSelectionModel.SetSelectionInterval"/>
        public override void SetSelectionInterval(int index0, int index1)
        {
            CheckIndexInRange(index0);
            CheckIndexInRange(index1);

            int _index0 = Math.Min(index0, index1);
            int _index1 = Math.Max(index0, index1);

            if (MinSelectionIndex >= 0)
            {
                Math.Min(_index0, MinSelectionIndex);
            }

            if (MaxSelectionIndex >= 0)
            {
                Math.Max(_index1, MaxSelectionIndex);
            }

            // Sets the flag so that _AnchorChange and _LeadChange return early if these
            // assignments raise their events.
            changing = true;
            SetMinSelectionIndex(_index0);
            SetMaxSelectionIndex(_index1);
            // Anchor and lead keep the caller's order, not the sorted one, so the direction from
            // anchor to lead is preserved.
            AnchorSelectionIndex = index0;
            LeadSelectionIndex = index1;
            changing = false;
            OnSelectionChange(_index0, _index1);
        }


        /// <see cref="ListSelectionModel.ClearSelection"/>
        public override void ClearSelection()
        {
            if (MinSelectionIndex < 0)
            {
                return;
            }

            // Saves the old range before resetting, so the change event reports which indices were
            // deselected. An already empty selection raises no event.
            int firstIndex = MinSelectionIndex, lastIndex = MaxSelectionIndex;

            changing = true;
            SetMinSelectionIndex(-1);
            SetMaxSelectionIndex(-1);
            AnchorSelectionIndex = -1;
            LeadSelectionIndex = -1;
            changing = false;
            
            OnSelectionChange(firstIndex, lastIndex);
        }


        /// <see cref="ListSelectionModel.SelectionMode"/>
        public override ListSelectionMode SelectionMode
        {
            get { return ListSelectionMode.SingleInterval; }
            // The mode is fixed, so setting it throws.
            set { throw new NotSupportedException(); }
        }


        /// <see cref="ListSelectionModel.IsSelectedIndex"/>
        public override bool IsSelectedIndex(int index)
        {
            CheckIndexInRange(index);
            return (!IsSelectionEmpty && index >= MinSelectionIndex && index <= MaxSelectionIndex);
        }


        /// <see cref="ListSelectionModel.IsSelectionEmpty"/>
        public override bool IsSelectionEmpty
        {
            // -1 in both min and max marks an empty selection.
            get { return (MinSelectionIndex < 0 && MaxSelectionIndex < 0); }
        }


        /// <see cref="ListSelectionModel.SelectionCount"/>
        public override int SelectionCount
        {
            get
            {
                if (IsSelectionEmpty)
                {
                    return 0;
                }
                // Inclusive count: a range of 3..7 gives 5.
                return (MaxSelectionIndex - MinSelectionIndex) + 1;
            }
        }
    }
}
