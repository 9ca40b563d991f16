/*
 * Generic base for a difference between a source and a target object of type T within one
 * comparison. It exposes both objects typed and, through IDifference, as object. Derived classes
 * implement Compare and alone can set ComparisonStatus.
 */
using System.Diagnostics;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	[DebuggerDisplay("{GetDebuggerDisplayName()}")]
	public abstract class DifferenceBase<T> : IDifference
	{
		internal abstract void Compare(ComparisonState state);

		private string GetDebuggerDisplayName()
		{
			// T is checked by the interface's simple name; without it the debugger shows only the
			// status, otherwise "source <-> target : status", with "null" for a missing side.
			if (typeof (T).GetInterface("IDatabaseObject") == null)
				return string.Format("ComparisonStatus: {0}", ComparisonStatus);
			return string.Format("{0} <-> {1} : {2}",
				ObjectInSource == null ? "null" : ((IDatabaseObject) (object) ObjectInSource).FullyQualifiedName,
				ObjectInTarget == null ? "null" : ((IDatabaseObject) (object) ObjectInTarget).FullyQualifiedName,
				ComparisonStatus.ToString()
			);
		}

		internal DifferenceBase(DatabaseComparison comparison, T source, T target)
		{
			Comparison = comparison;
			ObjectInSource = source;
			ObjectInTarget = target;
		}

		public DatabaseComparison Comparison { get; }

		public ComparisonStatus ComparisonStatus { get; protected set; }

		public T ObjectInSource { get; }

		public T ObjectInTarget { get; }

		object IDifference.ObjectInSource => ObjectInSource;

		object IDifference.ObjectInTarget => ObjectInTarget;
	}
}
