/*
 * Implements IReporter for immediate sending only: both cached Send overloads throw, and
 * SendImmediately runs IEventSender on a task. The waiting methods and Dispose do nothing, because
 * this reporter keeps no queue of its own.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalriLio.Analytics.Sender.EventSender;

namespace ZalriLio.Analytics.Sender
{
	public class Reporter : IReporter
	{
		private readonly IEventSender m_EventSender;

		public Reporter(IEventSender eventSender)
		{
			if(eventSender == null)
				throw new ArgumentNullException("eventSender");

			m_EventSender = eventSender;
		}

		public void Send(string eventName)
		{
			// Both Send overloads throw NotSupportedException rather than fall back to an
			// immediate send.
			throw new NotSupportedException("Reporter does not support cached Send operations. Use CachingReporter instead.");
		}

		public void Send(string eventName, IDictionary<string, object> properties)
		{
			throw new NotSupportedException("Reporter does not support cached Send operations. Use CachingReporter instead.");
		}

		public Task<ReporterResult> SendImmediately(string eventName)
		{
			return SendImmediately(eventName, null);
		}

		public Task<ReporterResult> SendImmediately(string eventName, IDictionary<string, object> properties)
		{
			// StartNew runs the blocking sender call on the thread pool. Any exception from the
			// sender surfaces when the task is awaited or its Result is read.
			return Task<ReporterResult>.Factory.StartNew(() =>
				m_EventSender.SendImmediately(eventName, properties));
		}

		public void WaitForPendingEvents()
		{
			//Nothing to do, as the caching reporter handles sending event caches.
		}

		public bool WaitForPendingEvents(TimeSpan timeout)
		{
			//Nothing to do, as the caching reporter handles sending event caches.
			return true;
		}

		public void Dispose()
		{
		}
	}
}
