/*
 * Attribute, repeatable on a class and not inherited, that pairs a property name with a
 * PropertyComparator value and an optional string argument.
 */
using System;
using System.ComponentModel;



namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	
	[EditorBrowsable(EditorBrowsableState.Never)]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public sealed class ComparisonMethodAttribute : Attribute
	{
		
		public ComparisonMethodAttribute(string propertyName, PropertyComparator propertyComparator)
		{
			PropertyName = propertyName;
			PropertyComparator = propertyComparator;
		}

		
		public ComparisonMethodAttribute(string propertyName, PropertyComparator propertyComparator, string argument)
		{
			PropertyName = propertyName;
			PropertyComparator = propertyComparator;
			Argument = argument;
		}

		
		
		public string PropertyName { get; }

		
		
		public PropertyComparator PropertyComparator { get; }

		
		
		/// <summary>
		/// Stays null when the two-argument constructor is used; only the three-argument form sets
		/// it.
		/// </summary>
		public string Argument { get; }
	}
}
