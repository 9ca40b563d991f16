using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZalriLio.Analytics.Sender
{
	/// <summary>
	/// Reports analytics events either queued for later sending or sent at once with a result.
	/// </summary>
	public interface IReporter : IDisposable
	{
		/// <summary>
		/// Queues an event to be sent to the Analytics Server.
		/// </summary>
		/// <param name="eventName">The name of the event.</param>
		void Send(string eventName);
		/// <summary>
		/// Queues an event to be sent to the Analytics Server.
		/// </summary>
		/// <param name="eventName">The name of the event.</param>
		/// <param name="properties">The properties related to the event.</param>
		void Send(string eventName, IDictionary<string, object> properties);

		/// <summary>
		/// Sends an event to the Analytics Server with a <see cref="T:System.Threading.Tasks.Task" /> that determines if the event has been sent.
		/// </summary>
		/// <param name="eventName">The name of the event.</param>
		/// <returns>A <see cref="T:System.Threading.Tasks.Task" /> that returns a <see cref="ReporterResult" /> to determine if the event has been sent successfully.</returns>
		Task<ReporterResult> SendImmediately(string eventName);
		/// <summary>
		/// Sends an event to the Analytics Server with a <see cref="T:System.Threading.Tasks.Task" /> that determines if the event has been sent.
		/// </summary>
		/// <param name="eventName">The name of the event.</param>
		/// <param name="properties">The properties related to the event.</param>
		/// <returns>A <see cref="T:System.Threading.Tasks.Task" /> that returns a <see cref="ReporterResult" /> to determine if the event has been sent successfully.</returns>
		Task<ReporterResult> SendImmediately(string eventName, IDictionary<string, object> properties);

		/// <summary>
		/// Waits for any pending events until they have been completed.
		/// </summary>
		void WaitForPendingEvents();

		/// <summary>
		/// Waits for any pending events until they have been completed or the timeout has expired.
		/// </summary>
		/// <param name="timeout">The maximum time to wait.</param>
		/// <returns>True if the pending events completed within the timeout.</returns>
		bool WaitForPendingEvents(TimeSpan timeout);
	}
}
