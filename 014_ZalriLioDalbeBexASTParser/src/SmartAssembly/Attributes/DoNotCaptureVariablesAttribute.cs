/*
 * Marker attribute with no members, for classes, structs, constructors and methods.
 */
using System;

namespace SmartAssembly.Attributes
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method)]
	public sealed class DoNotCaptureVariablesAttribute : Attribute
	{
	}
}
