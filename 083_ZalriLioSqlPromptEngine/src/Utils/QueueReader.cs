/*
 * Consumer side of a closable queue: takes all queued items at once, with events for new items and
 * closing.
 */
using System;

namespace ZalriLio.SqlPrompt.Engine.Utils
{
    public interface QueueReader<T>
    {
        bool Closed { get;}
        bool Abandoned { get; }
        event EventHandler ItemsAdded;
        event EventHandler ClosedEvent;
        void Abandon();
        T[] DequeueAll(bool wait);
    }
}
