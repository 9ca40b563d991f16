using System;
using System.Windows.Forms;

namespace ZalriLio.Shared.ComponentModel
{

	/// <summary>
	/// Implements functions to support the ListSelectionModel interface
	/// </summary>
	public abstract class AbstractListSelectionModel : ListSelectionModel
	{
	
		/// <summary>
		/// True if changing the selection temporarily (i.e. due to the mouse being held down)
		/// </summary>
		private bool isAdjusting=false;
	
		/// <summary>
		/// Length of the list
		/// </summary>
		/// <remarks>This implementation assumes that the list the model refers to is immutable in length. So the length can be set at construction and otherwise should remain fixed</remarks>
		private int length=0;
	
		/// <summary>
		/// index of the anchor (i.e. the end of the original shift selection) or -1 if invalid/unset
		/// </summary>
		private int anchorIndex=-1;
		
		/// <summary>
		/// Index of the last selection
		/// </summary>
		private int leadIndex=-1;
		/// <summary>
		/// Index of the lowest value selected
		/// </summary>
		private int minIndex=-1;
		/// <summary>
		/// Index of the highest value selected
		/// </summary>
		private int maxIndex=-1;
		/// <summary>
		/// Notifies when Anchor index changes
		/// </summary>
		protected event AnchorChangeHandler AnchorChange;
		
		/// <summary>
		/// Notifies if the Lead index changes
		/// </summary>
		protected event LeadChangeHandler LeadChange;
		/// <summary>
		/// Notifies if the maximum selected index changes
		/// </summary>
		protected event MaxChangeHandler MaxChange;
		/// <summary>
		/// Notifies if the minimum selected index changes
		/// </summary>
		protected event MinChangeHandler MinChange;
		/// <summary>
		/// Notifies if items are inserted into the list
		/// </summary>
		protected event IndexIntervalInsertionHandler IndexIntervalInsertion;
		
		/// <summary>
		/// Notifies if items are removed from the list
		/// </summary>
		protected event IndexIntervalRemovalHandler IndexIntervalRemoval;
		
		/// <summary>
		/// Notifies if the selection is changing
		/// </summary>
		public event ListSelectionDelegate SelectionChange;
		#region ListSelectionModel Members
	
		/// <summary>
		/// Add a range of items to the selection
		/// </summary>
		/// <remarks>Inclusive of both ends of the range</remarks>
		public abstract void AddSelectionInterval(int index0, int index1);

		/// <summary>
		/// Remove a range of items from the selection
		/// </summary>
		/// <remarks>Inclusive of both ends of the range</remarks>
		public abstract void RemoveSelectionInterval(int index0, int index1);

		/// <summary>
		/// Set the selection to range
		/// </summary>
		/// <remarks>Inclusive of both ends of the range</remarks>
		public abstract void SetSelectionInterval(int index0, int index1) ;

		/// <summary>
		/// Deselect everything
		/// </summary>
		public abstract void ClearSelection();
		#endregion
		/// <summary>
		/// Empty constructor (uses a list size of 0)
		/// </summary>
		protected AbstractListSelectionModel() : this(0)
		{
		}
	
		/// <summary>
		/// constructs a new ListSelectionModel with a set list length
		/// </summary>
		/// <param name="length">Initial length of the internal list</param>
		protected AbstractListSelectionModel(int length)
		{
			// A negative length is rejected, but zero is allowed. With zero, the range check below
			// is 0..-1, so every index fails except the -1 "unset" value that the setters let
			// through.
			if(length<0)
			{
				throw new ArgumentException();
			}
			this.length=length;
		}
		
		#region Event Triggers
		/// <summary>
		/// Invokes the selection change delegate if it exists
		/// </summary>
		/// <param name="min">Start of the range of selections that have changed</param>
		/// <param name="max">End of the range of selections that have changed</param>
		protected void OnSelectionChange(int min, int max)
		{
			if(SelectionChange!=null)
			{
				// The args carry IsValueAdjusting at the time of the call, so listeners can tell a
				// temporary change, such as a mouse drag, from a final one.
				SelectionChange(this, new ListSelectionEventArgs(min,max,IsValueAdjusting));
			}
		}

		/// <summary>
		/// Check an index value is in the correct range
		/// </summary>
		/// <param name="index">The index to check</param>
		/// <param name="min">The lower bound (inclusive)</param>
		/// <param name="max">The upper bound (inclusive)</param>
		protected void CheckIndexInRange(int index, int min, int max)
		{
			// Both bounds are inclusive. For example, a list of 5 checks 0..4, and a min greater
			// than max rejects every index.
			if(index<min || index>max)
			{
				// The message comes from a resource format string that takes the index, min and
				// max as its arguments 0, 1 and 2.
				throw new IndexOutOfRangeException(System.String.Format(ZalriLio.Shared.GridResources.ERR_INDEXOUTOFRANGE,index,min,max));
			}
		}

		/// <summary>
		/// Check that an index value is in the valid range for this object
		/// </summary>
		/// <param name="index">The index to validate</param>
		protected void CheckIndexInRange(int index)
		{
			CheckIndexInRange(index,0,length-1);
		}
		#endregion
		#region ListSelectionModel properties

		/// <summary>
		/// Index of the anchor (i.e. the end of the original shift selection) or -1 if invalid/unset
		/// </summary>
		public virtual int AnchorSelectionIndex
		{
			get
			{
				return this.anchorIndex;
			}
			set
			{
				if(this.anchorIndex!=value)
				{
					// -1 means unset and skips the range check, so the anchor can always be
					// cleared, even on an empty list.
					if(-1!=value)
					{
						// check the index is in the valid range
						CheckIndexInRange(value);
					}
					// The old value is kept so that a handler throwing IndexOutOfRangeException
					// undoes the change. Any other exception type leaves the new value in place.
					int oldIndex=this.anchorIndex;
					this.anchorIndex=value;
					if(AnchorChange!=null)
					{
						try
						{
							AnchorChange(this, EventArgs.Empty);
						}
						catch(IndexOutOfRangeException e)
						{
							// reset the value back to the original state
							// the value should be valid because it has been set previously
							this.anchorIndex=oldIndex;
							throw e;
						}
					}
				}
			}
		}

		/// <summary>
		/// Index of the last selection
		/// </summary>
		/// <remarks>We keep the min and max selections indexes. As they will likely be searched for more often than the lead index the lead isn't cached</remarks>
		public virtual int LeadSelectionIndex
		{
			get
			{
				return this.leadIndex;
			}
			set
			{
				if(this.leadIndex!=value)
				{
					// -1 means unset and skips the range check, as for the anchor.
					if(-1!=value)
					{
						// check the index is in the valid range
						CheckIndexInRange(value);
					}
					// The same rollback as for the anchor applies. Only IndexOutOfRangeException
					// from a LeadChange handler restores the old lead.
					int oldIndex=this.leadIndex;
					this.leadIndex=value;
					if(LeadChange!=null)
					{
						try
						{
							LeadChange(this, EventArgs.Empty);
						}
						catch(IndexOutOfRangeException e)
						{
							// reset the value back to the original state
							// the value should be valid because it has been set previously
							this.leadIndex=oldIndex;
							throw e;
						}
					}
				}
			}
		}

		/// <summary>
		/// Index of the highest value selected
		/// </summary>
		public virtual int MaxSelectionIndex
		{
			get
			{
				return this.maxIndex;
			}
		}

		/// <summary>
		/// Sets the max selection index
		/// </summary>
		/// <param name="max">the new maximum</param>
		protected virtual void SetMaxSelectionIndex(int max)
		{
			if(this.maxIndex!=max)
			{
				if(-1!=max)
				{
					// check the index is in the valid range
					CheckIndexInRange(max);
				}
				// There is no rollback here. If a MaxChange handler throws, the new maximum stays
				// stored.
				this.maxIndex=max;
				if(MaxChange!=null)
				{
					MaxChange(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Index of the lowest value selected
		/// </summary>
		public virtual int MinSelectionIndex
		{
			get
			{
				return this.minIndex;
			}
		}

		/// <summary>
		/// Sets the min selection index
		/// </summary>
		/// <param name="min">the new minimum</param>
		protected virtual void SetMinSelectionIndex(int min)
		{
			if(this.minIndex!=min)
			{
				if(-1!=min)
				{
					// check the index is in the valid range
					CheckIndexInRange(min);
				}
				// There is no rollback here. If a MinChange handler throws, the new minimum stays
				// stored.
				this.minIndex=min;
				if(MinChange!=null)
				{
					MinChange(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Maximum possible selection interval (i.e. length of list)
		/// </summary>
		public virtual int ListCount
		{
			get
			{
				return this.length;
			}
		}
		#endregion
		#region Event generating handlers

		/// <summary>
		/// Event args to the IndexIntervalInsertion event
		/// </summary>
		protected class InsertIndexIntervalEventArgs : EventArgs
		{
			private int index;
			private int addedLength;
			private bool beforeIndex;
			/// <summary>
			/// Construct a new instance
			/// </summary>
			/// <param name="index">First index of the interval inserted</param>
			/// <param name="length">Length of the inserted interval</param>
			/// <param name="before">True if inserted before the selection</param>
			public InsertIndexIntervalEventArgs(int index, int length, bool before)
			{
				this.index=index;
				this.addedLength=length;
				this.beforeIndex=before;
			}
			
			/// <summary>
			/// Index of the first inserted item
			/// </summary>
			public int Index
			{
				get
				{
					return this.index;
				}
			}
			
			/// <summary>
			/// Number of inserted items
			/// </summary>
			public int Length
			{
				get
				{
					return this.addedLength;
				}
			}
			
			/// <summary>
			/// True if inserted before selection
			/// </summary>
			public bool Before
			{
				get
				{
					return this.beforeIndex;
				}
			}
		}


		/// <summary>
		/// Event args for RemoveIndexInterval event
		/// </summary>
		protected class RemoveIndexIntervalEventArgs : EventArgs
		{
			private int firstIndex;
			private int lastIndex;
			/// <summary>
			/// constructs a new instance
			/// </summary>
			/// <param name="firstIndex">First removed index</param>
			/// <param name="lastIndex">Last removed index</param>
			public RemoveIndexIntervalEventArgs(int firstIndex, int lastIndex)
			{
				// An interval must not run backwards. RemoveIndexInterval orders its two ends
				// before building these args, so it always meets this rule.
				if(firstIndex > lastIndex)
				{
					throw new ArgumentException();
				}
				this.firstIndex=firstIndex;
				this.lastIndex=lastIndex;
			}
			/// <summary>
			/// First index of removed interval
			/// </summary>
			public int FirstIndex
			{
				get
				{
					return this.firstIndex;
				}
			}
			/// <summary>
			/// Last index in removed interval
			/// </summary>
			public int LastIndex
			{
				get
				{
					return this.lastIndex;
				}
			}
		}
		/// <summary>
		/// Event handler for the anchor index change event
		/// </summary>
		protected delegate void AnchorChangeHandler(object sender, System.EventArgs e);

		/// <summary>
		/// Event handler for the lead index change event
		/// </summary>
		protected delegate void LeadChangeHandler(object sender, System.EventArgs e);

		/// <summary>
		/// Event handler for the max selection index change event
		/// </summary>
		protected delegate void MaxChangeHandler(object sender, System.EventArgs e);
	
	
		/// <summary>
		/// Event handler for the min selection index change event
		/// </summary>
		protected delegate void MinChangeHandler(object sender, System.EventArgs e);
	
		/// <summary>
		/// Event handler for the InsertIndexInterval event
		/// </summary>
		protected delegate void IndexIntervalInsertionHandler(object sender,  InsertIndexIntervalEventArgs e);
	
		/// <summary>
		/// Event handler for the RemoveIndexInterval event
		/// </summary>
		protected delegate void IndexIntervalRemovalHandler(object sender,  RemoveIndexIntervalEventArgs e);
	
		#endregion
		#region Mutable length methods

		/// <summary>
		/// Insert a new interval of indexes
		/// </summary>
		/// <param name="index">Index before/after the inserted range</param>
		/// <param name="length">Length of new range</param>
		/// <param name="before">If true the interval is placed before index, else after index</param>
		public virtual void InsertIndexInterval(int index, int length, bool before)
		{
			if(before)
			{
				// When inserting before, index may equal the current length, which appends at the
				// end. A list of 5 accepts 0..5.
				CheckIndexInRange(index,0,this.length);
			}
			else
			{
				// When inserting after, -1 is accepted as "after nothing", which places the
				// interval at the start. A list of 5 accepts -1..4.
				CheckIndexInRange(index,-1,this.length-1);
			}
			// The length grows before listeners are told, so handlers already see the new
			// ListCount.
			this.length+=length;
			if(IndexIntervalInsertion!=null)
			{
				IndexIntervalInsertion(this, new InsertIndexIntervalEventArgs(index,length,before));
			}
	
		}

		/// <summary>
		/// Remove the interval of indexes
		/// </summary>
		/// <param name="index0">First index in range to remove</param>
		/// <param name="index1">Last index in range to remove</param>
		public virtual void RemoveIndexInterval(int index0, int index1)
		{
			CheckIndexInRange(index0);
			CheckIndexInRange(index1);
			// The ends may come in either order, and the count is inclusive. For example, (7,4)
			// removes 4 items and reports 4..7. Both ends are checked against the length before it
			// shrinks.
			length-=Math.Abs(index1-index0)+1;
			if(IndexIntervalRemoval!=null)
			{
				IndexIntervalRemoval(this, new RemoveIndexIntervalEventArgs(Math.Min(index0,index1),Math.Max(index0,index1)));
			}
			
		}
		#endregion

		#region ListSelectionModel properties

		/// <summary>
		/// True if the selection is in the process of temporarily changing (i.e. due to the mouse being held down)
		/// </summary>
		public virtual bool IsValueAdjusting
		{
			get
			{
				return this.isAdjusting;
			}
			set
			{
				// Setting this raises no event. The flag only reaches listeners through later
				// OnSelectionChange calls.
				this.isAdjusting=value;
			}
		}

		/// <summary>
		/// Selection mode
		/// </summary>
		/// <remarks>selection mode is one of the ListSelectionMode values</remarks>
		public abstract ListSelectionMode SelectionMode
		{
			get;set;
		}

		/// <summary>
		/// True if an index is selected
		/// </summary>
		public abstract bool IsSelectedIndex(int index);

		/// <summary>
		/// True if there are no items selected
		/// </summary>
		public abstract bool IsSelectionEmpty
		{
			get;
		}

		/// <summary>
		/// Number of items selected
		/// </summary>
		public abstract int SelectionCount
		{
			get;
		}
		#endregion
	}
	
}
