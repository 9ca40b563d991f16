/*
 * Supplies fixed product naming; AppName joins the name with the major number of a fixed version
 * string, and RegistrySettings builds its key paths from it.
 */
using System;

namespace Status
{
	internal sealed class ProductInfo
	{
		private ProductInfo()
		{
		}

		public static string AppName
		{
			get
			{
				return ProductInfo.AppNameMinusVersion + " " + ProductInfo.MajorVersion;
			}
		}

		public static int MajorVersion
		{
			get
			{
				// The version string is parsed again on every get.
				Version version = new Version("6.8.0.248");
				return version.Major;
			}
		}

		public static string AppNameMinusVersion
		{
			get
			{
				return "SmartAssembly";
			}
		}
	}
}
