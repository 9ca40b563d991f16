/*
 * Wraps an ISet and raises CollectionChanged after each add and after each successful remove,
 * passing the action and the affected item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ZalriLio.Shared.Utils.Collections
{
    public sealed class NotifySet<T> : SetBase<T>
    {
        /// <summary>
        /// Changes made directly to this wrapped set raise no event.
        /// </summary>
        private readonly ISet<T> m_Items;

        public NotifySet(ISet<T> items)
        {
            m_Items = items;
        }

        /// <summary>
        /// Handlers run synchronously on the thread that mutates the set; with no handlers
        /// attached, nothing is raised.
        /// </summary>
        public event EventHandler<CollectionChangeEventArgs<T>> CollectionChanged;

        public override void Add(T item)
        {
            m_Items.Add(item);
            OnItemAdded(item);
        }

        private void OnItemAdded(T item)
        {
            CollectionChanged?.Invoke(this, new CollectionChangeEventArgs<T>(CollectionChangeAction.Add, item));
        }

        public override bool Contains(T item)
        {
            return m_Items.Contains(item);
        }

        public override bool Remove(T item)
        {
            // The Remove event fires only when the inner set reports that the item was removed,
            // and only after the removal.
            var removed = m_Items.Remove(item);

            if (removed) OnItemRemoved(item);

            return removed;
        }

        private void OnItemRemoved(T item)
        {
            CollectionChanged?.Invoke(this, new CollectionChangeEventArgs<T>(CollectionChangeAction.Remove, item));
        }

        public override IEnumerator<T> GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }
    }
}
