/*
 * Declares an empty marker attribute that can be applied only to classes and structs.
 */
using System;

namespace Compression
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
	internal sealed class ClassMarkerAttribute : Attribute
	{
	}
}
