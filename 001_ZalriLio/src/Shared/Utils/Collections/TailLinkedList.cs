/*
 * Immutable list cell holding an item and a tail that can be shared; a null tail ends the list.
 */
namespace ZalriLio.Shared.Utils.Collections
{
    public sealed class TailLinkedList<T>
    {
        public T Item { get; }
        public TailLinkedList<T> Tail { get; }

        public TailLinkedList(T item, TailLinkedList<T> tail)
        {
            Item = item;
            Tail = tail;
        }
    }
}
