/*
 * Runs an enumeration on a background thread and hands its items to the caller through a queue
 * whose capacity is set to 20: the worker thread enqueues each item and then closes the queue,
 * while the caller's iterator drains batches with DequeueAll. Passing false for threaded returns
 * the enumeration unchanged.
 */
using System.Collections.Generic;
using System.Threading;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.SqlPrompt.Engine.Utils
{
	public static class ThreadedQueue
	{
		public static IEnumerable<T> RunEnumeration<T>(IEnumerable<T> enumeration)
		{
			return RunEnumeration(enumeration, true);
		}

		public static IEnumerable<T> RunEnumeration<T>(IEnumerable<T> enumeration, bool threaded)
		{
			return threaded ? RunEnumerationThreaded(enumeration) : enumeration;
		}

		private static void RunThreaded<T>(object enumerationAndQueue)
		{
			var combined = (Pair<IEnumerable<T>, ThreadedQueue<T>>) enumerationAndQueue;
			var enumeration = combined.Left;
			var queue = combined.Right;

			try
			{
				foreach (var item in enumeration)
					queue.Enqueue(item);
			}
			catch (QueueAdandonedException)
			{
			}
			finally
			{
				queue.Close();
			}
		}

		private static IEnumerable<T> RunEnumerationThreaded<T>(IEnumerable<T> enumeration)
		{
			var queue = new ThreadedQueue<T>();
			queue.Capacity = 20;
			try
			{
				var thread = new Thread(RunThreaded<T>);
				thread.IsBackground = true;
				thread.Start(new Pair<IEnumerable<T>, ThreadedQueue<T>>(enumeration, queue));
				while (true)
				{
					var items = queue.DequeueAll(true);
					// An empty batch from a waiting DequeueAll ends the loop, which happens once
					// the worker's finally block has closed the queue.
					if (items.Length == 0) break;
					foreach (var item in items)
					{
						yield return item;
					}
				}
			}
			finally
			{
				// This also runs when the caller stops enumerating early. The worker catches
				// QueueAdandonedException from Enqueue and still closes the queue.
				queue.Abandon();
				queue.Close();
			}
		}
	}
}
