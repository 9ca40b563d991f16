/*
 * Public marker attribute with no members and the same allowed targets as GeneralKeepAttribute:
 * types, methods, constructors, properties, events, fields, delegates, parameters, modules and the
 * assembly.
 */
using System;

namespace ZalriLio.SQLTools.UI.MyComparisonProjects.Util
{
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Constructor | AttributeTargets.Enum | AttributeTargets.Struct | AttributeTargets.Class | AttributeTargets.Delegate | AttributeTargets.Parameter | AttributeTargets.Module | AttributeTargets.Assembly)]
	public sealed class DoNotPruneAttribute : Attribute
	{
	}
}
