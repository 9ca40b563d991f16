/*
 * Maps the value of an environment variable, whose name comes from the string table, to a
 * processor architecture.
 */
namespace AppSupport
{
	using System;
	using App.Resources;
	using ZalriLio.Reflector.Tools;

	internal class ArchitectureDetector
	{
		public static ProcessorArchitecture GetArchitectureFromEnvironment()
		{
		    string environmentVariable = Environment.GetEnvironmentVariable(StringTable2.ReadTextAt215296Len44());
			// An unset or empty variable falls through to x86.
			if (environmentVariable != null && environmentVariable.Length != 0)
			{
				if (environmentVariable == StringTable2.ReadFragment246872Len8())
				{
					return ProcessorArchitecture.IA64;
				}
				if (environmentVariable == StringTable2.TextAt156614Len10())
				{
					return ProcessorArchitecture.AMD64;
				}
				// Any non-empty value other than the two recognised ones is treated as MSIL.
				return ProcessorArchitecture.MSIL;
			}
			return ProcessorArchitecture.x86;
		}
	}
}
