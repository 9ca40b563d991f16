/*
 * Supplies a RuntimeLicense for a component type. At run time it first looks for a key already
 * saved in the license context: with no assembly, then under each assembly on the call stack, then
 * under every loaded assembly. If no key is found, or outside run time, it reads one through
 * LicenseFileReader and marks it validated only at design time. It then saves the key in the
 * context. A null context yields null.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using GraphLayout;

namespace Licensing2
{
	internal sealed class SavedKeyLicenseProvider : LicenseProvider
	{
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			if (context != null)
			{
				if (context.UsageMode == LicenseUsageMode.Runtime)
				{
					string savedLicenseKey;
					savedLicenseKey = context.GetSavedLicenseKey(type, null);
					if (savedLicenseKey != null)
					{
						return new RuntimeLicense(savedLicenseKey);
					}
					// Any exception while walking frames is swallowed so the assembly-wide search
					// still runs.
					try
					{
						StackTrace stackTrace;
						stackTrace = new StackTrace();
						StackFrame[] frames;
						frames = stackTrace.GetFrames();
						if (frames != null)
						{
							StackFrame[] array;
							array = frames;
							foreach (StackFrame stackFrame in array)
							{
								Assembly assembly;
								assembly = stackFrame.GetMethod().DeclaringType.Assembly;
								savedLicenseKey = context.GetSavedLicenseKey(type, assembly);
								if (savedLicenseKey != null)
								{
									break;
								}
							}
							if (savedLicenseKey != null)
							{
								return new RuntimeLicense(savedLicenseKey);
							}
						}
					}
					catch (Exception)
					{
					}
					// Failures here are also ignored, so the method falls through to reading the
					// license file.
					try
					{
						Assembly[] assemblies;
						assemblies = AppDomain.CurrentDomain.GetAssemblies();
						Assembly[] array2;
						array2 = assemblies;
						foreach (Assembly assembly in array2)
						{
							savedLicenseKey = context.GetSavedLicenseKey(type, assembly);
							if (savedLicenseKey != null)
							{
								break;
							}
						}
						if (savedLicenseKey != null)
						{
							return new RuntimeLicense(savedLicenseKey);
						}
					}
					catch (Exception)
					{
					}
				}
				string licenseKey;
				licenseKey = LicenseFileReader.ReadLicenseFile(context, type);
				RuntimeLicense license;
				license = new RuntimeLicense(licenseKey);
				license.SetValidated(context.UsageMode == LicenseUsageMode.Designtime);
				RuntimeLicense result;
				result = license;
				// Saving the key lets a later run-time request return from the first lookup.
				context.SetSavedLicenseKey(type, result.LicenseKey);
				return result;
			}
			return null;
		}
	}
}
