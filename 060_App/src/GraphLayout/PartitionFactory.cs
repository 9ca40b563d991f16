namespace GraphLayout
{
	/// <summary>
	/// Holds the current partition and creates and releases partition elements.
	/// </summary>
	internal class PartitionFactory : ICursorOwner
	{
		/// <summary>
		/// the partition that is represented by this instance
		/// </summary>
		protected Side currentPartition;

		/// <summary>
		/// Creates a new instance of <see cref="PartitionFactory"/>.
		/// </summary>
		public PartitionFactory()
		{
		}


		/// <summary>
		/// Creates a new instance of <see cref="PartitionFactory"/>.
		/// </summary>
		/// <param name="partition">the partition that is represented by this instance</param>
		public PartitionFactory(Side partition)
		{
			currentPartition = partition;
		}

		/// <returns> the partition that is represented by this instance
		/// </returns>
		public virtual IListCursor GetCursor()
		{
			return currentPartition;
		}

		/// <param name="partition"> the new partition </param>
		public virtual void SetRoot(Side partition)
		{
			currentPartition = partition;
		}

		/// <summary>
		/// Releases the given partition.
		/// </summary>
		/// <param name="partition"> the partition to release </param>
		public virtual void DisposePartition(Side partition)
		{
			// Releasing a partition detaches it from its tree.
			partition.Detach();
		}

		/// <summary>
		/// Creates an element for this instance.
		/// </summary>
		/// <returns> new element </returns>
		public virtual DataMappedGraph CreateElement()
		{
			return new DataMappedGraph(this);
		}

		/// <summary>
		/// Creates an element for this instance and visits the given value holder with it.
		/// </summary>
		/// <param name="holder"> the value holder </param>
		/// <returns> new element </returns>
		public virtual DataMappedGraph CreateFilteredElement(IValueHolder holder)
		{
			DataMappedGraph result = new DataMappedGraph(this);
			result.VisitAll(holder);
			return result;
		}

		/// <summary>
		/// Releases the specified element.
		/// </summary>
		/// <param name="element"> the element </param>
		public virtual void DestroyElement(DataMappedGraph element)
		{
			element.ClearMap();
		}
	}
}
