/*
 * Reports an assembly's file version, falling back to the version in its assembly name; a null
 * type means the executing assembly.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace AppSupport
{
	internal static class AssemblyVersion
	{
		public static Version GetVersion(Type type)
		{
			return AssemblyVersion.GetFileVersion(type == null ? Assembly.GetExecutingAssembly() : type.Assembly);
		}

		public static Version GetFileVersion(Assembly assembly)
		{
			if (assembly == null)
			{
				return new Version(999, 999, 999, 999);
			}
			Version result;
			try
			{
				FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
				// With no FileVersion resource, the assembly name version is used.
				result = ((versionInfo.FileVersion == null) ? assembly.GetName().Version : new Version(versionInfo.FileMajorPart, versionInfo.FileMinorPart, versionInfo.FileBuildPart, versionInfo.FilePrivatePart));
			}
			catch (Exception)
			{
				try
				{
					result = assembly.GetName().Version;
				}
				catch (Exception)
				{
					result = new Version(888, 888, 888, 888);
				}
			}
			return result;
		}
	}
}
