/*
 * Moves an enumeration onto a background thread. The worker enqueues each item into a shared
 * queue, and the caller's iterator drains it in batches and yields them. The worker closes the
 * queue when it ends. The caller treats an empty batch as the end and rethrows any exception the
 * worker stored, wrapped in TargetInvocationException. If the consumer stops early, the queue is
 * abandoned and closed, and the worker swallows QueueAdandonedException.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using ZalriLio.Shared.Utils.ThreadSafe;

namespace ZalriLio.SqlPrompt.Engine.Utils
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

        public static IEnumerable<T> RunEnumeration<T>(IEnumerable<T> enumeration, bool threaded)
        {
            // Without threading, the enumeration is returned as is and runs lazily on the caller's
            // thread.
            if (threaded)
                return RunThreadEnumerator(enumeration);

            return enumeration;
        }

        #region ThreadEnumerator

        /// <summary>
        /// This is an iterator, so the queue and worker thread are created only on the first
        /// MoveNext.
        /// </summary>
        private static IEnumerable<T> RunThreadEnumerator<T>(IEnumerable<T> enumeration)
        {
            var queue = new ThreadedQueue<T> { Capacity = 20 };
            try
            {
                var thread = new Thread(RunEnumartionInThread<T>) { IsBackground = true };
                // The one-element array lets the worker hand its exception back to the consuming
                // thread.
                var error = new Exception[1];
                thread.Start(new Pair<Pair<IEnumerable<T>, ThreadedQueue<T>>, Exception[]>(
                    new Pair<IEnumerable<T>, ThreadedQueue<T>>(enumeration, queue), error));

                T item;
                while (true)
                {
                    T[] items = queue.DequeueAll(true);
                    if (items.Length == 0)
                    {
                        if (error[0] != null)
                            throw new TargetInvocationException(error[0]);
                        break;
                    }

                    foreach (T t in items)
                    {
                        item = t;
                        yield return item;
                    }
                }
            }
            finally
            {
                // This finally block runs on normal completion, on a thrown exception, and when
                // the consumer disposes the enumerator early.
                queue.Abandon();
                queue.Close();
            }
        }

        private static void RunEnumartionInThread<T>(Object data)
        {
            Pair<Pair<IEnumerable<T>, ThreadedQueue<T>>, Exception[]> outer = (Pair<Pair<IEnumerable<T>, ThreadedQueue<T>>, Exception[]>)data;
            Pair<IEnumerable<T>, ThreadedQueue<T>> pair = outer.First;
            Exception[] error = outer.Second;
            IEnumerable<T> enumeration = pair.First;
            ThreadedQueue<T> queue = pair.Second;

            try
            {
                foreach (T item in enumeration)
                {
                    queue.Enqueue(item);
                }
            }
            catch (QueueAdandonedException)
            {
            }
            catch (Exception ex)
            {
                error[0] = ex;
            }
            finally
            {
                // The queue is closed in a finally block so the consumer still reaches its end
                // after the worker fails.
                queue.Close();
            }
        }

        #endregion
    }
}
