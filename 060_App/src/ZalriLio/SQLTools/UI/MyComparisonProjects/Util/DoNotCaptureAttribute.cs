/*
 * Public marker attribute with no members, applicable only to fields.
 */
using System;

namespace ZalriLio.SQLTools.UI.MyComparisonProjects.Util
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class DoNotCaptureAttribute : Attribute
	{
	}
}
