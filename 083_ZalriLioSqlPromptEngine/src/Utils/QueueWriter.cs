/*
 * Producer side of the queue: adds one or many items, then closes it.
 */
namespace ZalriLio.SqlPrompt.Engine.Utils
{
    public interface QueueWriter<T>
    {
        bool Closed { get; }
        bool Abandoned { get; }
        void Enqueue(T item);
        void Enqueue(params T[] items);
        void Close();
    }
}
