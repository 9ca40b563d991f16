/*
 * Holds queues to create, drop and alter, each built with the shared caseSensitive flag, plus a
 * queue-to-queue dictionary that compares keys by Queue's own equality.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class QueuesChanges
    {
        public Queues QueuesToCreate { get; private set; }
        public Queues QueuesToDrop { get; private set; }
        public Queues QueuesToAlter { get; private set; }

        public Dictionary<Queue, Queue> QueueTargets { get; private set; }

        public QueuesChanges(bool caseSensitive)
        {
            QueuesToCreate = new Queues(caseSensitive);
            QueuesToDrop = new Queues(caseSensitive);
            QueuesToAlter = new Queues(caseSensitive);

            QueueTargets = new Dictionary<Queue, Queue>();
        }
    }
}
