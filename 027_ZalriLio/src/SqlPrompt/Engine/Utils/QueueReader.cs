using System;

namespace ZalriLio.SqlPrompt.Engine.Utils
{
	/// <summary>
	/// Readers and writers are a cross-thread unidirectional queue, for when you want to give one large thing to many consumers.
	/// Use readers for the receiving end.
	/// </summary>
	public interface QueueReader<T>
	{
		/// <summary>
		/// True if they're not getting anything.
		/// </summary>
		bool Closed { get; }

		/// <summary>
		/// True if this has gone corrupt and we're waiting for the writers to discover that.
		/// </summary>
		bool Abandoned { get; }

		/// <summary>
		/// Raised when items have been added to the flow.
		/// Not when they've been taken off, but when you know data arrived you ought to try handling it.
		/// </summary>
		event EventHandler ItemsAdded;

		/// <summary>
		/// Raised when the flow gets shut down, and you should maybe shut down too.
		/// </summary>
		event EventHandler ClosedEvent;

		/// <summary>
		/// Cause all the writers to throw exceptions immediately, so that the whole set gets stuck in gear
		/// if anything goes wrong over our side.
		/// </summary>
		void Abandon();

		/// <summary>
		/// Returns all the items currently in the queue, only blocking if there are no items currently waiting, subject to the parameter wait.
		/// </summary>
		/// <param name="wait">If true, blocks until all writers are finished, or at least one item has arrived, else returns immediately.</param>
		/// <returns>The accumulated set of all items in the stream.</returns>
		T[] DequeueAll(bool wait);
	}
}
