namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	using System;
	
	using ZalriLio.Oracle.SchemaCompare.ObjectModel;
		
	/// <summary>
	/// Represents difference between two storage objects.
	/// </summary>
	public abstract class StorageDifference<T> : DifferenceBase<T>
	{
        /// <summary>
        /// Compares the properties of the source and target objects
        /// </summary>
		protected abstract ComparisonStatus CompareProperties(ComparisonState state);

	    /// <summary>
	    /// creates instance of <see cref="StorageDifference{T}"/>
	    /// </summary>
	    /// <param name="comparison">Comparison session</param>
	    /// <param name="source">Instance in source model</param>
	    /// <param name="target">Instance in  target model</param>
	    internal StorageDifference(DatabaseComparison comparison, T source, T target)
	        : base(comparison, source, target)
	    {}

		/// <summary>
		/// Compres objects
		/// </summary>
		internal override sealed void Compare(ComparisonState state)
        {
            // Fails fast rather than letting CompareProperties dereference a null side.
            if (ObjectInSource == null)
            {
                throw new InvalidOperationException("ObjectInSource should not be null");
            }
            if (ObjectInTarget == null)
            {
                throw new InvalidOperationException("ObjectInTarget should not be null");
            }
            // The status comes only from CompareProperties. Overrides must return a value rather
            // than set ComparisonStatus themselves.
            ComparisonStatus = CompareProperties(state);
        }
	}
}
