namespace ZalriLio.SqlPrompt.Metadata.Utils.Engine
{
    /// <summary>
    /// A queue that is used to communicate between two threads in a producer consumer fashion. 
    /// </summary>
    /// <typeparam name="T">The type of objects in the queue.</typeparam>
    public interface QueueWriter<T>
    {
        /// <summary>
        /// Indicates that no more items will be placed on the queue.
        /// </summary>
        bool Closed { get; }

        /// <summary>
        /// Indicates that the consuming thread is no longer interested 
        /// and would like the queue emptied.
        /// </summary>
        bool Abandoned { get; }


        /// <summary>
        /// Enqueues a item.
        /// </summary>
        /// <param name="item">The item to be enqueued.</param>
        void Enqueue(T item);

        /// <summary>
        /// Enqueues a range of items.
        /// </summary>
        /// <param name="items">
        /// The items to be enqueued.
        /// </param>
        void Enqueue(params T[] items);

        /// <summary>
        /// Closes the queue to prevent it being written 
        /// to by other threads.
        /// </summary>
        void Close();
    }
}
