/*
 * Marker attribute with no members, allowed on types, methods, constructors, properties, events,
 * fields, delegates, parameters, modules and the assembly.
 */
using System;

namespace PruneMarkers
{
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Constructor | AttributeTargets.Enum | AttributeTargets.Struct | AttributeTargets.Class | AttributeTargets.Delegate | AttributeTargets.Parameter | AttributeTargets.Module | AttributeTargets.Assembly)]
	internal sealed class GeneralKeepAttribute : Attribute
	{
	}
}
