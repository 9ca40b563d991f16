using System;
using System.ComponentModel;

namespace ZalriLio.Shared.Utils.Collections
{
    /// <summary>
    /// The change made to a collection (added or removed) and the item it concerned.
    /// </summary>
    public class CollectionChangeEventArgs<T> : EventArgs
    {
        public CollectionChangeEventArgs(CollectionChangeAction action, T element)
        {
            Action = action;
            Element = element;
        }

        public CollectionChangeAction Action { get; }

        public T Element { get; }
    }
}
