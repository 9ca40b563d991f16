/*
 * Flushes several IFlushable objects in array order. The timed overload gives each one the full
 * timeout and stops at the first that returns false, so the remaining ones are not flushed.
 */
using System;
using System.Linq;

namespace ZalriLio.Analytics.Sender.Util
{
	public class SequentialFlushable : IFlushable
	{
		private readonly IFlushable[] m_Flushables;

		public SequentialFlushable(params IFlushable[] flushables)
		{
			m_Flushables = flushables;
		}

		public void Flush()
		{
			foreach(var flushable in m_Flushables)
			{
				flushable.Flush();
			}
		}

		public Boolean Flush(TimeSpan timeout)
		{
			return m_Flushables.All(flushable => flushable.Flush(timeout));
		}
	}
}
