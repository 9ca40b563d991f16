using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
	/// <summary>
	/// Marks a method, or a delegate parameter, whose control flow is to be kept as written. A marker only.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
	internal sealed class NormalFlowAttribute : Attribute
	{
	}
}
