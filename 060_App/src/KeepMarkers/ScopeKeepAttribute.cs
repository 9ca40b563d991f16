/*
 * Marker attribute with no members, for methods, constructors, structs, classes, modules and the
 * assembly.
 */
using System;

namespace KeepMarkers
{
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Struct | AttributeTargets.Class | AttributeTargets.Module | AttributeTargets.Assembly)]
	internal sealed class ScopeKeepAttribute : Attribute
	{
	}
}
