/*
 * Attribute, at most one per class and not inherited, that records the object type a difference
 * class compares.
 */
using System;
using System.ComponentModel;



namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	
	[EditorBrowsable(EditorBrowsableState.Never)]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class DifferenceAttribute : Attribute
	{
		
		public Type ObjectType { get; }

		
		public string SourceObjectName { get; set; }

		
		public string TargetObjectName { get; set; }

		
		public DifferenceAttribute(Type objType)
		{
			ObjectType = objType;
			// Defaults match the property names DifferenceBase exposes; both can be reset.
			SourceObjectName = "ObjectInSource";
			TargetObjectName = "ObjectInTarget";
		}
	}
}
