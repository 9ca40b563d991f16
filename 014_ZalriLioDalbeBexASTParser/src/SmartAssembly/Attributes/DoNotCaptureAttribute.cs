/*
 * Marker attribute with no members, for classes, structs, enums, interfaces and fields.
 */
using System;

namespace SmartAssembly.Attributes
{
	[AttributeUsage(
		AttributeTargets.Class | AttributeTargets.Struct |
		AttributeTargets.Enum | AttributeTargets.Interface |
		AttributeTargets.Field)]
	public sealed class DoNotCaptureAttribute : Attribute
	{
	}
}
