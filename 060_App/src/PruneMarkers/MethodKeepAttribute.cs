/*
 * Marker attribute with no members, for methods only; it is not sealed.
 */
using System;

namespace PruneMarkers
{
	[AttributeUsage(AttributeTargets.Method)]
	internal class MethodKeepAttribute : Attribute
	{
	}
}
