/*
 * Holds one column of a partition grid: an ordering index, layout constraints (minimum width, left
 * and right insets, tightness) that are checked when assigned, and a computed width and position.
 * Only internal setters write the computed values, so a layout pass inside the assembly fills them
 * and callers read them back. Columns sort by index through CompareTo.
 */
using System;
namespace App.Grid.Layout
{
	internal class LayoutColumn : IComparable
	{
		
		/// <summary>
		/// New columns start with IndexFixed true, and SetIndex changes the index without touching
		/// that flag.
		/// </summary>
		internal LayoutColumn(int index, PartitionGrid grid)
		{
			this.index = index;
			this.grid = grid;
			this.indexFixed = true;
		}
		
		
		public virtual int Index
		{
			
			get
			{
				return this.index;
			}
		}
		
		
		internal virtual void SetIndex(int value)
		{
			this.index = value;
		}
		
		
		/// <summary>
		/// Orders by index alone, so two columns with the same index compare equal, and an argument
		/// that is not a LayoutColumn fails at the cast.
		/// </summary>
		public virtual int CompareTo(object o)
		{
			int otherIndex = ((LayoutColumn) o).index;
			if (this.index < otherIndex)
			{
				return -1;
			}
			if (this.index == otherIndex)
			{
				return 0;
			}
			return 1;
		}
		
		
		public virtual double MinimumWidth
		{
			
			get
			{
				return this.minimumWidth;
			}
			
			set
			{
				if (value < 0.0)
				{
					throw new ArgumentException();
				}
				this.minimumWidth = value;
			}
		}
		
		
		public virtual double LeftInset
		{
			
			get
			{
				return this.leftInset;
			}
			
			set
			{
				if (value < 0.0)
				{
					throw new ArgumentException();
				}
				this.leftInset = value;
			}
		}
		
		
		public virtual double RightInset
		{
			
			get
			{
				return this.rightInset;
			}
			
			set
			{
				if (value < 0.0)
				{
					throw new ArgumentException();
				}
				this.rightInset = value;
			}
		}
		
		
		public virtual double ComputedWidth
		{
			
			get
			{
				return this.computedWidth;
			}
		}
		
		
		internal virtual void SetComputedWidth(double value)
		{
			this.computedWidth = value;
		}
		
		
		public virtual double ComputedPosition
		{
			
			get
			{
				return this.computedPosition;
			}
		}
		
		
		internal virtual void SetComputedPosition(double value)
		{
			this.computedPosition = value;
		}
		
		
		public virtual double Tightness
		{
			
			get
			{
				return this.tightness;
			}
			
			set
			{
				// Accepts only values from 0 to 1 inclusive. Writing the upper test as a negation
				// also rejects NaN, because every comparison with NaN is false.
				if (value < 0.0 || !(value <= 1.0))
				{
					throw new ArgumentException();
				}
				this.tightness = value;
			}
		}
		
		
		public virtual bool IndexFixed
		{
			
			get
			{
				return this.indexFixed;
			}
			
			set
			{
				this.indexFixed = value;
			}
		}
		
		
		private PartitionGrid grid;
		
		
		private double minimumWidth;
		
		
		private double leftInset;
		
		
		private double rightInset;
		
		
		private double computedWidth;
		
		
		private double computedPosition;
		
		
		private double tightness;
		
		
		private int index;
		
		
		private bool indexFixed;
	}
}
