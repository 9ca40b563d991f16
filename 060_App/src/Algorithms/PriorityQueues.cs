/*
 * Declares three priority-queue contracts keyed by Vertex, with int, double or object priorities.
 * Each has Add, Update, Contains, Min, RemoveMin, Clear and a per-node priority lookup; the int
 * and double queues add Dispose, while the object queue names its lookup GetValue and adds
 * GetCount.
 */
using GraphAlgorithms;

namespace Algorithms
{
    internal interface IIntPriorityQueue
    {
        bool Empty { get; }

        bool Contains(Vertex node);

        void Add(Vertex node, int priority);

        Vertex Min { get; }

        Vertex RemoveMin();

        void Update(Vertex node, int priority);

        void Clear();

        int GetPriority(Vertex node);

        /// <summary>
        /// Dispose is an ordinary member because the interface does not extend IDisposable, so a
        /// using block does not apply and callers must invoke it directly.
        /// </summary>
        void Dispose();
    }

    internal interface IDoublePriorityQueue
    {
        bool Empty { get; }

        bool Contains(Vertex node);

        void Add(Vertex node, double priority);

        Vertex RemoveMin();

        Vertex Min { get; }

        void Update(Vertex node, double priority);

        void Clear();

        double GetPriority(Vertex node);

        void Dispose();
    }

    internal interface IObjectPriorityQueue
    {
        void Add(Vertex node, object priority);

        void Update(Vertex node, object priority);

        Vertex RemoveMin();

        Vertex Min { get; }

        void Clear();

        bool Contains(Vertex node);

        object GetValue(Vertex node);

        bool Empty { get; }

        int GetCount();
    }
}
