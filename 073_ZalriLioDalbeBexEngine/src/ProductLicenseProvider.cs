/*
 * Supplies licenses to the System.ComponentModel licensing framework, taking different paths at
 * design time and at run time. At design time it points an AppDomain assembly resolver at the
 * licensed assembly's folder, asks LicenseLoader for a license and records its key in the context.
 * At run time it first looks for a key saved in a loaded assembly's embedded .licenses resource
 * and falls back to LicenseLoader. It then validates the result as a ProductLicense and warns
 * about or rejects time-limited keys. GetSavedKey reads those resources with a BinaryFormatter
 * whose binder accepts only a short list of string and collection types.
 */
using System;
using System.Collections;

internal sealed class ProductLicenseProvider : System.ComponentModel.LicenseProvider
{
	/// <summary>
	/// Set on each design-time GetLicense call and read by AssemblyResolve, so the resolver sees
	/// the folder from the most recent design-time request.
	/// </summary>
	private string licfolder = "";
	private static System.Resources.ResourceManager resmgr = new System.Resources.ResourceManager(typeof(LicenseLoader));
	
	public ProductLicenseProvider()
	{
	}
	
	/// <summary>
	/// Loads ZalriLio.Licensing.* assemblies from licfolder by taking the simple name before the
	/// first comma; any other assembly is left to the default resolution.
	/// </summary>
	private System.Reflection.Assembly AssemblyResolve(object sender, ResolveEventArgs args)
	{
		var assname = args.Name;
		if (!assname.StartsWith("ZalriLio.Licensing.")) return null;
		// Example: "ZalriLio.Licensing.X, Version=..., Culture=neutral" becomes
		// "ZalriLio.Licensing.X.dll", which is then loaded from licfolder.
		assname = assname.Substring(0, assname.IndexOf(',')) + ".dll";
		return System.Reflection.Assembly.LoadFrom(licfolder + "\\" + assname);
	}
	
	public override System.ComponentModel.License GetLicense(System.ComponentModel.LicenseContext context, Type type, object instance, bool allowExceptions)
	{
		if (type == null) throw new ArgumentException("Argument must not be null", "type");
		if (context == null)
		{
			if (!allowExceptions) return null; else throw new System.ComponentModel.LicenseException(type, instance, "Invalid context");
		}
		
		if (context.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime)
		{	
		    // work out which folder we want to look in for the LICENSION Assembly files
			string licfolder = null;
		    
		    // first ask the context
		    var typeresolver = context.GetService(typeof(System.ComponentModel.Design.ITypeResolutionService)) as System.ComponentModel.Design.ITypeResolutionService;
		    // Uses the licensed assembly's path as the designer host reports it; without that
		    // service the module's own file location is used instead.
		    if (typeresolver != null) licfolder = System.IO.Path.GetDirectoryName(typeresolver.GetPathOfAssembly(type.Assembly.GetName()));
		    
		    // oh dear; go find the folder of our assembly
		    if (licfolder == null) licfolder = System.IO.Path.GetDirectoryName(type.Module.FullyQualifiedName);
		    
		    this.licfolder = licfolder;
		    
		    System.ComponentModel.License lic = null;

		    // The resolver is attached only around the CheckLicence call and detached in finally,
		    // so it is removed even if CheckLicence throws. Removal works because delegates to the
		    // same instance method compare equal.
		    try
		    {
		    	// stick a load from file resolver in
				System.AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(this.AssemblyResolve);
		    	
		    	lic = LicenseLoader.CheckLicence(type, instance, allowExceptions);
		    
				// Records the key in the design-time context, where the run-time branch can later
				// find it through an embedded .licenses resource.
				if (lic != null)
					context.SetSavedLicenseKey(type, lic.LicenseKey);
		    }
		    finally
		    {
				System.AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(this.AssemblyResolve);
		    }
			
			return lic;
		}
		else if (context.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime)
		{
			// A key found in an embedded resource takes priority; LicenseLoader is consulted only
			// when there is none.
			var lickey = GetSavedKey(type);
			ProductLicense lic = null;
			if (lickey == null || lickey.Length == 0)
			{
				try
				{
					// A LicenseException or FileNotFoundException from the loader gives null when
					// exceptions are not allowed, and otherwise a LicenseNotValid
					// LicenseException.
					lic = LicenseLoader.CheckLicence(type, instance, allowExceptions);
				}
				catch (System.ComponentModel.LicenseException)
				{
					if (!allowExceptions) return null;
					throw new System.ComponentModel.LicenseException(type, instance, resmgr.GetString("LicenseNotValid"));
				}
				catch (System.IO.FileNotFoundException)
				{
					if (!allowExceptions) return null;
					throw new System.ComponentModel.LicenseException(type, instance, resmgr.GetString("LicenseNotValid"));
				}
			}
			else
			{
				lic = new ProductLicense(lickey);
			}
			
			// This rejection throws even when allowExceptions is false, unlike the loader failures
			// above.
			if (lic == null || !lic.IsValid())
			{
				throw new System.ComponentModel.LicenseException(type, instance, resmgr.GetString("LicenseNotValid"));
			}
			else if (lic.IsTimeLimited())
			{
				// The warning is shown for every time-limited license before the date is checked,
				// so an expired key shows it and then throws.
				System.Windows.Forms.MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, resmgr.GetString("LicenseWillExpire"), lic.ExpiryDate().ToShortDateString()), resmgr.GetString("LicenseExpireTitle"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
				if (System.DateTime.Now > lic.ExpiryDate())
				{
					// expired
					throw new System.ComponentModel.LicenseException(type, instance, resmgr.GetString("LicenseNotValid"));
				}
				else
				{
					return lic;
				}
			}
			else
			{
				return lic;
			}
		}
		return null;
	}
	  
	/// <summary>
	/// Gets this class' key
	/// </summary>
	private static string GetSavedKey(Type type)
	{
		var assems = AppDomain.CurrentDomain.GetAssemblies();
		string name = type.AssemblyQualifiedName;
		int versioncomma = name.IndexOf(", Version");
		name = name.Substring(0, versioncomma);
		
		foreach (var assem in assems)
		{
			try
			{
				// Assemblies whose code base can't be read are skipped.
				if (assem.EscapedCodeBase == null || assem.CodeBase.Length == 0) continue; // we can't do anything without the code base
			}
			catch (NotSupportedException)
			{	// some might throw an exception
				continue;
			}
			var resources = assem.GetManifestResourceNames();
			string path = assem.EscapedCodeBase;
			Uri codebaseuri = new Uri(path);
			System.IO.FileInfo fi = new System.IO.FileInfo(codebaseuri.LocalPath);
			path = fi.Name;
			// The resource sought is the assembly's file name plus ".licenses", compared
			// case-insensitively.
			string resourcename = path + ".licenses";
			
			// then look through each resource
			foreach (string resinfo in resources)
			{
				if (string.Compare(resourcename, resinfo, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
				{
					System.IO.Stream l = assem.GetManifestResourceStream(resinfo);
					System.Runtime.Serialization.Formatters.Binary.BinaryFormatter f = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
					f.Binder = new LicenseResourceBinder();
					object binstream;
					try
					{
						// A resource that fails to deserialize is skipped, and this includes one
						// holding a type the binder rejects.
						binstream = f.Deserialize(l);
					}
					catch (System.Runtime.Serialization.SerializationException)
					{
						l.Close();
						continue;
					}
					object[] resources2 = null;
					// second object is always a hashtable
					if ((resources2 = binstream as object[]) != null)
					{
						// The expected payload is an object array: the same file name first, then
						// a Hashtable mapping versioned type names to keys.
						if (resources2[0] is string && string.Compare((string)resources2[0], path, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
						{
							Hashtable h = null;
							if ((h = resources2[1] as Hashtable) != null)
							{
								foreach (DictionaryEntry de in h)
								{
									var key = (string)de.Key;
									int verpos = key.IndexOf(", Version");
									// Entries without ", Version" after position 0 are ignored.
									if (verpos > 0)
									{
										key = key.Substring(0, verpos);
										if (key == name)
										{
											l.Close();
											return (string)de.Value;
										}
									}
								}
							}
						}
					}
					l.Close();
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Limits deserialization of license resources to the listed types; any other type name throws
	/// SerializationException, and GetSavedKey treats that as a resource to skip.
	/// </summary>
	private sealed class LicenseResourceBinder : System.Runtime.Serialization.SerializationBinder
	{
		private static readonly string[] allowedTypes = new string[]
		{
			"System.String",
			"System.Object[]",
			"System.Collections.Hashtable",
			"System.Collections.Comparer",
			"System.Collections.CaseInsensitiveComparer",
			"System.Collections.CaseInsensitiveHashCodeProvider"
		};

		public override Type BindToType(string assemblyName, string typeName)
		{
			// Only the type name is checked and assemblyName is ignored; Type.GetType resolves
			// these names from the core library.
			if (Array.IndexOf(allowedTypes, typeName) >= 0)
			{
				return Type.GetType(typeName);
			}
			throw new System.Runtime.Serialization.SerializationException("Unexpected type in license resource: " + typeName);
		}
	}
}
