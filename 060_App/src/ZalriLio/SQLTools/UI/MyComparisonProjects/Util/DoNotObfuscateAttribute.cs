/*
 * Public marker attribute with no members, accepted on methods, interfaces, fields, enums,
 * structs, classes, delegates, modules and the assembly, but not on properties, events,
 * constructors or parameters.
 */
using System;

namespace ZalriLio.SQLTools.UI.MyComparisonProjects.Util
{
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Field | AttributeTargets.Enum | AttributeTargets.Struct | AttributeTargets.Class | AttributeTargets.Delegate | AttributeTargets.Module | AttributeTargets.Assembly)]
	public sealed class DoNotObfuscateAttribute : Attribute
	{
	}
}
