/*
 * Lets a caller consume an enumeration that is produced on a background thread. The worker
 * enqueues each item into a ThreadedQueue, and the caller's iterator drains it in batches. The
 * worker closes the queue whether it finishes or fails, which ends the drain loop, and any error
 * travels through a one-slot array and is rethrown after the last item.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using ZalriLio.SQLPrompt.Utilities;

namespace ZalriLio.SqlPrompt.Metadata.Utils.Engine
{
    public sealed class QueueAdandonedException : ApplicationException
    {
        public QueueAdandonedException()
        {
        }
    }

    public static class ThreadedQueue
    {
        public static IEnumerable<T> RunEnumeration<T>(IEnumerable<T> enumeration)
        {
            return RunEnumeration(enumeration, true);
        }

        /// <summary>
        /// When threaded is false, the enumeration is returned untouched and runs on the caller's
        /// thread.
        /// </summary>
        public static IEnumerable<T> RunEnumeration<T>(IEnumerable<T> enumeration, bool threaded)
        {
            if (threaded)
            {
                return RunThreadedEnumeration(enumeration);
            }
            return enumeration;
        }

        /// <summary>
        /// Thread.Start passes a single object, so the enumeration, the queue and the error slot
        /// arrive packed in nested Pairs.
        /// </summary>
        static void BackgroundThread<T>(object pairObject)
        {
            var outer = (Pair<Pair<IEnumerable<T>, ThreadedQueue<T>>, Exception[]>)pairObject;
            var pair = outer.Left;
            var enumeration = pair.Left;
            var queue = pair.Right;
            try
            {
                foreach (var item in enumeration)
                {
                    queue.Enqueue(item);
                }
            }
            catch (QueueAdandonedException)
            {
                // swallow exception
            }
            catch (Exception ex)
            {
                // handed to the consumer, which rethrows it after the last item
                outer.Right[0] = ex;
            }
            finally
            {
                queue.Close();
            }
        }

        /// <summary>
        /// This is an iterator, so the thread starts only on the first MoveNext. Its finally block
        /// also runs when the caller stops early, and it abandons the queue so the worker can stop.
        /// </summary>
        static IEnumerable<T> RunThreadedEnumeration<T>(IEnumerable<T> enumeration)
        {
            var queue = new ThreadedQueue<T>();
            queue.Capacity = 20;
            Thread thr = new Thread(BackgroundThread<T>);
            thr.IsBackground = true;
            Pair<IEnumerable<T>, ThreadedQueue<T>> pair = new Pair<IEnumerable<T>, ThreadedQueue<T>>(enumeration, queue);
            var error = new Exception[1];
            thr.Start(new Pair<Pair<IEnumerable<T>, ThreadedQueue<T>>, Exception[]>(pair, error));
            try
            {
                T[] blocks;
                while ((blocks = queue.DequeueAll(true)).Length > 0)
                {
                    foreach (T item in blocks)
                    {
                        yield return item;
                    }
                    blocks = null;
                }
                // The worker's exception is kept, with its stack trace, as InnerException.
                if (error[0] != null)
                    throw new TargetInvocationException(error[0]);
            }
            finally
            {
                queue.Abandon();
                queue.Close();
            }
        }
    }
}
