using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.Shared.Utils
{
    /// <summary>
    /// Base for work that reports status and can be cancelled. Cancelling also cancels every child
    /// registered through AddChildCancellable.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class Cancellable : ICancellable
    {
        /// <summary>
        /// The <see cref="StatusEventHandler"/> that is raised when <see cref="StatusMessage"/> is called.
        /// </summary>
        public StatusEventHandler Status { get; set; }

        /// <summary>
        /// Calls <see cref="OnStatus"/> with a <see cref="StatusEventArgs"/> instance constructed from the parameters.
        /// </summary>
        /// <param name="message">The message property of the <see cref="StatusEventArgs"/>.</param>
        /// <param name="percentage">The percentage property of the <see cref="StatusEventArgs"/>.</param>
        protected virtual void StatusMessage(string message, int percentage)
        {
            OnStatus(new StatusEventArgs(message, percentage));
        }

        /// <summary>
        /// Checks for cancellation and raises the <see cref="Status"/> event with the provided <see cref="StatusEventArgs"/> instance.
        /// </summary>
        /// <param name="e">The <see cref="StatusEventArgs"/> instance to raise the <see cref="Status"/> event with.</param>
        protected void OnStatus(StatusEventArgs e)
        {
            // The cancel check runs before the handlers. Once cancelled, any status report throws
            // OperationCanceledException instead of reaching listeners.
            CheckCancel();
            Status?.Invoke(this, e);
        }

        /// <summary>
        ///  Whether the operation is cancelled or not.
        /// </summary>
        protected bool Cancel { get; private set; }

        /// <summary>
        /// Holds each child's CancelOperation delegate. Adding the same child twice stores it only
        /// once.
        /// </summary>
        private readonly ConcurrentDictionarySet<Action> m_ChildCancels = new ConcurrentDictionarySet<Action>();

        /// <summary>
        /// Sets the <see cref="Cancel"/> property, causing subsequent operations to throw <see cref="OperationCanceledException"/>.
        /// </summary>
        public virtual void CancelOperation()
        {
            // The flag is set before the children are cancelled, so this instance is already
            // cancelled while the children are being notified.
            Cancel = true;

            foreach (var cancellableChild in m_ChildCancels)
            {
                cancellableChild();
            }
        }

        /// <summary>
        /// Throws <see cref="OperationCanceledException"/> if <see cref="Cancel"/> is true.
        /// </summary>
        protected void CheckCancel()
        {
            if (Cancel)
            {
                throw new OperationCanceledException();
            }
        }

        /// <summary>
        /// Adds the child cancellable to the hierarchy so that it will have its <see cref="Status"/> set to the same as this 
        /// instance and cancellations will propagate all the way down the hierarchy.
        /// </summary>
        /// <param name="c">The child cancellable</param>
        protected void AddChildCancellable(ICancellable c)
        {
            // The child gets the parent's handler list as it is now. Delegate.Combine treats a
            // null side as empty. Handlers added to the parent later are not passed down.
            c.Status = (StatusEventHandler)Delegate.Combine(c.Status, Status);
            m_ChildCancels.Add(c.CancelOperation);
        }

        /// <summary>
        /// Removes the child from the hierarchy so that operations on it are independent from this cancellable.
        /// </summary>
        /// <param name="c">The child cancellable.</param>
        protected void RemoveChildCancellable(ICancellable c)
        {
            if (c.Status != null)
            {
                c.Status = (StatusEventHandler)Delegate.Remove(c.Status, Status);
            }
            // A method-group delegate made again from the same child compares equal to the stored
            // one, so the entry it added is found and removed.
            m_ChildCancels.Remove(c.CancelOperation);
        }

        /// <summary>
        /// A thread-safe set made from a ConcurrentDictionary whose byte values are ignored.
        /// Enumeration goes over the keys.
        /// </summary>
        private class ConcurrentDictionarySet<T> : IEnumerable<T>
        {
            private readonly ConcurrentDictionary<T, byte> _data = new ConcurrentDictionary<T, byte>();

            public IEnumerator<T> GetEnumerator()
            {
                return _data.Keys.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            internal void Add(T value)
            {
                _data.TryAdd(value, 0);
            }

            internal void Remove(T value)
            {
                byte removed;
                _data.TryRemove(value, out removed);
            }
        }
    }
}
