namespace ZalriLio.SqlPrompt.Engine.Utils
{
	/// <summary>
	/// Readers and writers are a cross-thread unidirectional queue, for when you want to give one large thing to many consumers.
	/// Use writers for the pushing end.
	/// </summary>
	public interface QueueWriter<T>
	{
		/// <summary>
		///  True if they're not getting anything.
		/// </summary>
		bool Closed { get; }

		/// <summary>
		/// True if this has gone corrupt and we're waiting for this writer to discover that.
		/// </summary>
		bool Abandoned { get; }

		/// <summary>
		/// Add an item to the queue.
		/// </summary>
		/// <param name="item">The item to pass between.</param>
		/// <exception cref="QueueClosedException">Thrown when the queue has been closed, so we can't add more stuff to it.</exception>
		/// <exception cref="QueueAdandonedException">Thrown when the queue has been abandoned, so we can't add more stuff to it.</exception>
		void Enqueue(T item);

		/// <summary>
		/// Add lots of items to the queue.
		/// </summary>
		/// <param name="items">The items to pass between.</param>
		/// <exception cref="QueueClosedException">Thrown when the queue has been closed, so we can't add more stuff to it.</exception>
		/// <exception cref="QueueAdandonedException">Thrown when the queue has been abandoned, so we can't add more stuff to it.</exception>
		void Enqueue(params T[] items);

		/// <summary>
		/// Finished an operation. Also happens automatically when this object is disposed.
		/// </summary>
		void Close();
	}
}
