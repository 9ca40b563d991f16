/*
 * Sealed marker attribute with no members, usable only on classes and structs.
 */
using System;

namespace ScopeMarkers
{
	[AttributeUsage(AttributeTargets.Struct | AttributeTargets.Class)]
	internal sealed class ScopeAttribute : Attribute
	{
	}
}
