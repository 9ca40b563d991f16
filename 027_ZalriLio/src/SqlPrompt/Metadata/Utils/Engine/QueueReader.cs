using System;

namespace ZalriLio.SqlPrompt.Metadata.Utils.Engine
{
    /// <summary>
    /// A queue that is used to communicate between two threads in a producer consumer fashion. 
    /// </summary>
    /// <typeparam name="T">The type of objects in the queue.</typeparam>
    public interface QueueReader<T>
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

        /// <summary>Occurs when new items are added to the queue.</summary>
        event EventHandler ItemsAdded;
        /// <summary>Occurs when the queue is closed.</summary>
        event EventHandler ClosedEvent;

        /// <summary>
        /// Sets the Abandoned Flag to indicate that the consuming
        /// thread is no longer interested in this queue.
        /// </summary>
        void Abandon();

        /// <summary>
        /// Gets all of the items currently in the queue as an array.
        /// </summary>
        /// <param name="wait">
        /// Indicates whether the call should block until items arrive in the case where 
        /// there are no items in the queue and the queue is not closed.
        /// </param>
        /// <returns>
        /// An array of items.
        /// </returns>
        T[] DequeueAll(bool wait);
    }
}
