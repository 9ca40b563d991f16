/*
 * Attribute, repeatable on a class or interface and not inherited, that carries an exclusion
 * property name, which the parameterless constructor leaves null.
 */
using System;
using System.ComponentModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	
	[EditorBrowsable(EditorBrowsableState.Never)]
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true, Inherited = false)]
	public sealed class ComparisonExclusionAttribute : Attribute
	{
		
		
		public string ExclusionProperty { get; }

		
		public ComparisonExclusionAttribute()
		{
		}

		
		public ComparisonExclusionAttribute(string property)
		{
			ExclusionProperty = property;
		}
	}
}
