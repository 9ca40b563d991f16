/*
 * Attribute, repeatable on a class or interface and not inherited, that holds one property name,
 * set once through its only constructor.
 */
using System;
using System.ComponentModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	
	[EditorBrowsable(EditorBrowsableState.Never)]
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true, Inherited = false)]
	public sealed class ComparisonParallelAttribute : Attribute
	{
		
		public string Property { get; }

		
		public ComparisonParallelAttribute(string property)
		{
			Property = property;
		}
	}
}
