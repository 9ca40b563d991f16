/*
 * Array-backed last-in first-out stack with a capacity fixed at construction. top indexes the
 * newest item and is -1 when empty. No bounds are checked, so pushing past capacity, or peeking or
 * popping an empty stack, throws IndexOutOfRangeException from the array access.
 */
namespace GraphLayout
{
    /// <summary>
    /// A fixed-capacity, unsynchronized object stack.
    /// </summary>
    internal class ObjectStack
    {
        private object[] items;
        private int top;

        public ObjectStack(int capacity)
        {
            this.items = new object[capacity];
            this.top = -1;
        }

        public virtual object Peek()
        {
            return this.items[this.top];
        }

        public virtual object Pop()
        {
            return this.items[this.top--];
        }

        public virtual void Push(object value)
        {
            this.items[++this.top] = value;
        }

        public virtual void Clear()
        {
            // Only resets the index; later pushes overwrite the old slots.
            this.top = -1;
        }

        public virtual int Count()
        {
            return (this.top + 1);
        }

        public virtual int Capacity()
        {
            return this.items.Length;
        }

        public virtual bool IsEmpty()
        {
            return (this.top < 0);
        }
    }
}
