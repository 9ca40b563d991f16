/*
 * Three conversion kinds stored as a byte: None 0, Implicit 1 and Explicit 2.
 */
using System.Reflection;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions
{
	[Obfuscation(Feature = "PreserveLiteralValues", Exclude = false)]
	internal enum ConversionType : byte
	{
		None = 0,
		Implicit = 1,
		Explicit = 2
	}
}
