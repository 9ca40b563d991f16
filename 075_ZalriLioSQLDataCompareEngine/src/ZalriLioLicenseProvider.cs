/*
 * Decides whether a component type may be used, and how depends on the license context's usage
 * mode. At design time it finds the component's directory and lets assemblies whose names start
 * "ZalriLio.Licensing." load from there while RegistrationForm.CheckLicence runs. It then stores
 * any key it gets in the context. At run time it first looks for a key compiled into a loaded
 * assembly's ".licenses" resource, and falls back to RegistrationForm.CheckLicence when none is
 * found. It then checks validity and expiry. Any other usage mode yields null.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.IO;
using System.Reflection;
using System.ComponentModel.Design;
using Microsoft.Win32;

internal sealed class ZalriLioLicenseProvider:LicenseProvider
{
	public ZalriLioLicenseProvider()
	{
	}


	/// <summary>
	/// Supplies the localized messages used for exceptions and the expiry warning.
	/// </summary>
	private static ResourceManager stringTable=new ResourceManager(typeof(RegistrationForm));
	/// <summary>
	/// GetLicense sets this before installing AssemblyResolver, so the resolver reads the directory
	/// of the latest design-time call.
	/// </summary>
	private string assemblyDir="";

	/// <summary>
	/// Installed only while the design-time check runs, so assemblies named "ZalriLio.Licensing.*"
	/// load from the component's own directory; any other name returns null to let other resolvers
	/// try.
	/// </summary>
	private Assembly AssemblyResolver(object sender,ResolveEventArgs args)
	{
		if (!args.Name.StartsWith("ZalriLio.Licensing."))
		{
			return null;
		}
		// Keeps the simple name before the first comma, so "ZalriLio.Licensing.X, Version=..."
		// becomes "ZalriLio.Licensing.X.dll".
		string name=args.Name.Substring(0,args.Name.IndexOf(','))+".dll";
		return Assembly.LoadFrom(assemblyDir+"\\"+name);

	}

	public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
	{
		if (type==null)
		{
			throw new ArgumentException("Argument must not be null", "type");
		}
		if (context==null)
		{
			if (!allowExceptions)
			{
				return null;
			}
			else
			{
				throw new LicenseException(type, instance, "Invalid context");
			}
		}
		if (context.UsageMode==LicenseUsageMode.Designtime)
		{
			string directory=null;
			// The type resolution service gives the component's assembly path when the designer
			// offers it; otherwise the module's own file path is used.
			ITypeResolutionService trs=(ITypeResolutionService)context.GetService(typeof(ITypeResolutionService));
			if (trs!=null)
			{
				directory=Path.GetDirectoryName(trs.GetPathOfAssembly(type.Assembly.GetName()));
			}
			if (directory==null)
			{
				directory=Path.GetDirectoryName(type.Module.FullyQualifiedName);
			}
			assemblyDir=directory;
			License lic=null;
			try
			{
				// Unsubscribing in finally removes the resolver even when CheckLicence throws. A
				// new delegate for the same method and instance compares equal, so the removal
				// matches.
				AppDomain.CurrentDomain.AssemblyResolve+=new ResolveEventHandler(AssemblyResolver);
				lic=RegistrationForm.CheckLicence(type, instance, allowExceptions, directory);
				if (lic!=null)
				{
					// Saving the key in the context lets it be kept for run-time use.
					context.SetSavedLicenseKey(type, lic.LicenseKey);
				}
			}
			finally
			{
				AppDomain.CurrentDomain.AssemblyResolve-=new ResolveEventHandler(AssemblyResolver);
			}
			return(lic);

		}
		else if (context.UsageMode==LicenseUsageMode.Runtime)
		{
			// An embedded key takes priority; a null or empty one falls back to
			// RegistrationForm.CheckLicence with no directory.
			string key=GetKeyFromLicenseFile(type);
			LicenseInfo lic=null;
			if (key==null || key.Length==0)
			{
				try
				{
					lic=RegistrationForm.CheckLicence(type, instance, allowExceptions, null);
				}
				catch (LicenseException)
				{
					if (!allowExceptions)
					{
						return null;
					}
					else
					{
						throw new LicenseException(type, instance, stringTable.GetString("LicenseNotValid"));
					}
				}
				catch (FileNotFoundException)
				{
					if (!allowExceptions)
					{
						return null;
					}
					else
					{
						throw new LicenseException(type, instance, stringTable.GetString("LicenseNotValid"));
					}

				}
			}
			else
			{
				lic=new LicenseInfo(key);
			}
			// An invalid or missing license throws here whatever allowExceptions says.
			if (lic==null || !lic.IsValid())
			{
				throw new LicenseException(type, instance, stringTable.GetString("LicenseNotValid"));
			}
			else if (lic.DaysToExpiry())
			{
				MessageBox.Show(string.Format(stringTable.GetString("LicenseWillExpire"), lic.ExpireDate().ToString()), stringTable.GetString("LicenseExpireTitle"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				if (DateTime.Now>lic.ExpireDate())
				{
					throw new LicenseException(type, instance, stringTable.GetString("LicenseNotValid"));
				}
				return lic;
			}
			else
			{
				return lic;
			}
		}
		else
		{
			return null;
		}
	}


	/// <summary>
	/// Searches every loaded assembly for a resource named after its own file plus ".licenses".
	/// Each match is deserialized as an object array holding the file name and a Hashtable of type
	/// names to keys.
	/// </summary>
	private static string GetKeyFromLicenseFile(Type type)
	{
		Assembly[] assems=AppDomain.CurrentDomain.GetAssemblies();
		string name=type.AssemblyQualifiedName;
		int index=name.IndexOf(", Version");
		name=name.Substring(0, index);

		foreach (Assembly assem in assems)
		{
			try
			{
				// Assemblies without a code base are skipped, including those that throw
				// NotSupportedException.
				if (assem.EscapedCodeBase==null || assem.CodeBase.Length==0)
				{
					continue;
				}
			}
			catch (NotSupportedException)
			{
				continue;
			}
			string[] resources=assem.GetManifestResourceNames();
			string codebase=assem.EscapedCodeBase;
			Uri uri=new Uri(codebase);
			FileInfo fi=new FileInfo(uri.LocalPath);
			codebase=fi.Name;
			string find=codebase+".licenses";
			foreach (string resource in resources)
			{
				if (string.Compare(find, resource, true, System.Globalization.CultureInfo.InvariantCulture)==0)
				{
					Stream stream=assem.GetManifestResourceStream(resource);
					System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter=new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
					object owner=formatter.Deserialize(stream);
					object[] ownerarr=null;
					ownerarr=owner as object[];
					if (ownerarr !=null && !(!(ownerarr[0] is string)) && string.Compare((string)ownerarr[0], codebase, true, System.Globalization.CultureInfo.InvariantCulture)==0)
					{
						System.Collections.Hashtable list=null;
						list=ownerarr[1] as System.Collections.Hashtable;
						if (list !=null)
						{
							foreach (System.Collections.DictionaryEntry entry in list)
							{
								string lookfor=(string)entry.Key;
								int index2=lookfor.IndexOf(", Version");
								// Keys without ", Version" are skipped; matching keys are trimmed
								// the same way as the requested type name.
								if (index2>0)
								{
									lookfor=lookfor.Substring(0, index2);
									if (lookfor==name)
									{
										stream.Close();
										return ((string)entry.Value);
									}
								}

							}
						}
					}
					stream.Close();
				}

			}
		}
		// Null tells GetLicense to fall back to the interactive check.
		return null;

	}



}
