namespace GraphAlgorithms
{
	/// <summary>
	/// A data map keyed by node or edge: the typed reads of ITypedAccessor and the matching writes.
	/// </summary>
	internal interface IBackingMap : ITypedAccessor
	{
		void SetObject(object key, object value);

		void SetBool(object key, bool value);

		void SetDouble(object key, double value);

		void SetInt(object key, int value);
	}
}
