/*
 * Holds at most one selected list index in the index field, with -1 meaning none, and mirrors it
 * into the base class's anchor, lead, min and max through _Set. Selecting keeps only index1, and
 * removing or clearing drops the index. Each call raises one change event covering every index
 * whose state changed. The changing flag stops the anchor and lead handlers from re-entering while
 * _Set writes. The insertion and removal handlers shift the index past inserted or deleted items.
 */
using System;
using System.Windows.Forms;

namespace ZalriLio.Shared.ComponentModel
{
    /// <summary>
    ///     A <see cref="ListSelectionModel"/> that can only contain one list item at a time.
    /// </summary>
    public class SingleListSelectionModel : AbstractListSelectionModel
    {
        /// <summary>
        /// True only inside _Set, so the anchor and lead handlers ignore the changes _Set itself
        /// makes.
        /// </summary>
        private bool changing;

        public SingleListSelectionModel(): this(0)
		{
		}

        private int index = -1;


		public SingleListSelectionModel(int length) : base(length)
		{
            AnchorChange += new AnchorChangeHandler(_AnchorChange);
            LeadChange += new LeadChangeHandler(_LeadChange);
            IndexIntervalInsertion += new IndexIntervalInsertionHandler(_IndexIntervalInsertion);
            IndexIntervalRemoval += new IndexIntervalRemovalHandler(_IndexIntervalRemoval);
		}
		
		
		/// <summary>
		/// Copies only the source's lead index.
		/// </summary>
		public SingleListSelectionModel(ListSelectionModel source, int length) : this(length)
		{
            if (!source.IsSelectionEmpty)
            {
                SetSelectionInterval(source.LeadSelectionIndex, source.LeadSelectionIndex);
            }
		}


        /// <summary>
        /// An outside anchor change selects that anchor index alone.
        /// </summary>
        private void _AnchorChange(object sender, EventArgs e)
        {
            if (changing)
            {
                return;
            }

            SetSelectionInterval(AnchorSelectionIndex, AnchorSelectionIndex);
        }

        
        private void _LeadChange(object sender, EventArgs e)
        {
            if (changing)
            {
                return;
            }

            SetSelectionInterval(LeadSelectionIndex, LeadSelectionIndex);
        }

        
        /// <summary>
        /// Shifts the index when items are inserted before it, or at it with Before set: index 4
        /// with 3 inserted at 2 becomes 7.
        /// </summary>
        private void _IndexIntervalInsertion(object sender, InsertIndexIntervalEventArgs e)
        {
            if (index < 0)
            {
                return;
            }
            
            if (e.Index < index || (e.Before && e.Index == index))
            {
                int _index = index + e.Length;
                SetSelectionInterval(_index, _index);
            }
        }
        
        
        /// <summary>
        /// Deleting the selected index clears the selection. Deleting a block before it shifts it
        /// down by the block size, so index 9 with 2..4 removed becomes 6. Deleting after it
        /// changes nothing.
        /// </summary>
        private void _IndexIntervalRemoval(object sender, RemoveIndexIntervalEventArgs e)
        {
            if (index < 0)
            {
                return;
            }

            if (index >= e.FirstIndex && index <= e.LastIndex)
            {
                ClearSelection();
                return;
            }

            if (e.LastIndex < index)
            {
                int _index = index - (e.LastIndex - e.FirstIndex + 1);
                SetSelectionInterval(_index, _index);
                return;
            }
        }
        
        
        /// <see cref="ListSelectionModel.AddSelectionInterval"/>
        public override void AddSelectionInterval(int index0, int index1)
        {
            // Behaves like SetSelectionInterval, so only index1 ends up selected.
            SetSelectionInterval(index0, index1);
        }
        
        
        /// <summary>
        /// Writes the same value, including -1 when cleared, into anchor, lead, min and max.
        /// </summary>
        private void _Set()
        {
            changing = true;
            AnchorSelectionIndex = index;
            LeadSelectionIndex = index;
            SetMinSelectionIndex(index);
            SetMaxSelectionIndex(index);
            changing = false;
        }
        

        /// <see cref="ListSelectionModel.RemoveSelectionInterval"/>
        public override void RemoveSelectionInterval(int index0, int index1)
        {
            CheckIndexInRange(index0);
            CheckIndexInRange(index1);

            int _index0 = Math.Min(index0, index1);
            int _index1 = Math.Max(index0, index1);

            // Does nothing unless the selected index lies within the given range, whose ends may
            // be given in either order.
            if (index < _index0 || index > _index1)
            {
                return;
            }

            _index0 = _index1 = index;
            index = -1;
            _Set();
            OnSelectionChange(_index0, _index1);
        }


        /// <see cref="ListSelectionModel.SetSelectionInterval"/>
        public override void SetSelectionInterval(int index0, int index1)
        {
            CheckIndexInRange(index0);
            CheckIndexInRange(index1);

            // if current is the same, ignore it
            if (index == index1)
            {
                return;
            }

            // The event range spans the old and new index so both get refreshed, capped at
            // ListCount-1: moving from 3 to 8 reports 3..8.
            int _index0 = Math.Min(ListCount - 1, index < 0 ? index1 : Math.Min(index, index1));
            int _index1 = Math.Min(ListCount - 1, index < 0 ? index1 : Math.Max(index, index1));
            
            index = index1;
            _Set();
            OnSelectionChange(_index0, _index1);
        }


        /// <see cref="ListSelectionModel.ClearSelection"/>
        public override void ClearSelection()
        {
            if (index < 0)
            {
                return;
            }

            // Reports the deselected index, capped at ListCount-1.
            int _index1 = Math.Min(ListCount - 1, index);
            index = -1;

            _Set();
            OnSelectionChange(_index1, _index1);
        }


        /// <see cref="ListSelectionModel.SelectionMode"/>
        public override ListSelectionMode SelectionMode
        {
            get { return ListSelectionMode.Single; }
            set { throw new NotSupportedException(); }
        }


        /// <see cref="ListSelectionModel.IsSelectedIndex"/>
        public override bool IsSelectedIndex(int index)
        {
            CheckIndexInRange(index);
            // Returns false whenever nothing is selected, because index is -1.
            return (this.index >= 0 && this.index == index);
        }


        /// <see cref="ListSelectionModel.IsSelectionEmpty"/>
        public override bool IsSelectionEmpty
        {
            get { return (index < 0); }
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
                return 1;
            }
        }
    }
}
