using System;

/// <summary>
/// Marker attribute applied to fields.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
internal class FieldMarkerAttribute : Attribute	{public FieldMarkerAttribute()
	{
	}
}
