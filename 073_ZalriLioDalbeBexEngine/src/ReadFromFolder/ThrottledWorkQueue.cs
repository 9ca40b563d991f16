/*
 * Hands out a fixed set of values to workers, with at most boundedCapacity items in progress at
 * once. Each successful TryDequeue must be matched by a WorkItemComplete call to free its slot.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	internal sealed class ThrottledWorkQueue<TValue>
	{
		private readonly CancellationToken m_CancellationToken;

		private readonly ConcurrentQueue<TValue> m_Values;

		private readonly SemaphoreSlim m_Capacity;

		public ThrottledWorkQueue(IEnumerable<TValue> values, int boundedCapacity, CancellationToken cancellationToken)
		{
			m_CancellationToken = cancellationToken;
			m_Values = new ConcurrentQueue<TValue>(values);
			m_Capacity = new SemaphoreSlim(boundedCapacity, boundedCapacity);
		}

		public bool TryDequeue(out TValue value)
		{
			m_Capacity.Wait(m_CancellationToken);
			bool result = m_Values.TryDequeue(out value);
			// When the queue is empty, the slot is given back at once, since no work item will
			// ever complete to release it.
			if (!result)
			{
				m_Capacity.Release();
			}
			m_CancellationToken.ThrowIfCancellationRequested();
			return result;
		}

		public void WorkItemComplete()
		{
			m_Capacity.Release();
		}
	}
}
