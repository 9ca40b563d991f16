/*
 * Holds one slot of a partition grid: its ordering index, the size constraints callers may set
 * (minimum height, top and bottom insets, tightness) and the height and position that layout
 * writes back through the internal setters. Slots sort by index through CompareTo, so their order
 * in any sorted collection follows the values given by SetIndex.
 */
using System;

namespace App.Grid.Layout
{
    internal class LayoutSlot : IComparable
    {
        internal LayoutSlot(int index, PartitionGrid grid)
        {
            this.index = index;
            this.grid = grid;
        }

        public virtual int Index
        {
            get
            {
                return this.index;
            }
        }

        /// <summary>
        /// This changes the sort key that CompareTo uses. A slot already held in a sorted
        /// collection does not move by itself, so callers must re-sort after changing the index.
        /// </summary>
        internal virtual void SetIndex(int newIndex)
        {
            this.index = newIndex;
        }

        /// <summary>
        /// Orders slots by ascending index and returns -1, 0 or 1; for example, index 2 compared
        /// with index 5 gives -1. The argument is cast without a check, so it must be a LayoutSlot.
        /// </summary>
        public virtual int CompareTo(object o)
        {
            int otherIndex = ((LayoutSlot)o).index;
            bool flag = this.index < otherIndex;
            int result;
            if (flag)
            {
                result = -1;
            }
            else
            {
                if (this.index == otherIndex)
                {
                    result = 0;
                }
                else
                {
                    result = 1;
                }
            }
            return result;
        }

        public virtual double MinimumHeight
        {
            get
            {
                return this.minimumHeight;
            }
            set
            {
                // Negative values throw ArgumentException, and zero is allowed; both insets below
                // follow the same rule.
                if (value < 0.0)
                {
                    throw new ArgumentException();
                }
                this.minimumHeight = value;
            }
        }

        public virtual double TopInset
        {
            get
            {
                return this.topInset;
            }
            set
            {
                if (value < 0.0)
                {
                    throw new ArgumentException();
                }
                this.topInset = value;
            }
        }

        public virtual double BottomInset
        {
            get
            {
                return this.bottomInset;
            }
            set
            {
                if (value < 0.0)
                {
                    throw new ArgumentException();
                }
                this.bottomInset = value;
            }
        }

        /// <summary>
        /// Outside code can only read this value. Layout writes it through SetComputedHeight, and
        /// until then it stays at the default 0.
        /// </summary>
        public virtual double ComputedHeight
        {
            get
            {
                return this.computedHeight;
            }
        }

        internal virtual void SetComputedHeight(double height)
        {
            this.computedHeight = height;
        }

        /// <summary>
        /// Like ComputedHeight, this is read-only to outside code and holds 0 until
        /// SetComputedPosition runs.
        /// </summary>
        public virtual double ComputedPosition
        {
            get
            {
                return this.computedPosition;
            }
        }

        internal virtual void SetComputedPosition(double position)
        {
            this.computedPosition = position;
        }

        public virtual double Tightness
        {
            get
            {
                return this.tightness;
            }
            set
            {
                // Only the closed range from 0 to 1 is accepted, so 0 and 1 pass while 1.5 or -0.1
                // throws.
                if (value >= 0.0 && value <= 1.0)
                {
                    this.tightness = value;
                }
                else
                {
                    throw new ArgumentException();
                }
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

        private double minimumHeight;

        private double topInset;

        private double bottomInset;

        private double computedHeight;

        private double computedPosition;

        private double tightness;

        private int index;

        /// <summary>
        /// Every slot starts with its index fixed unless a caller clears this flag.
        /// </summary>
        private bool indexFixed = true;
    }
}
