/*
 * Loads an add-in assembly by creating every package type found in it, and unloads them again.
 * Load must run before Unload or Packages has anything in it, and Dispose simply calls Unload.
 */
using System;
using System.Collections;
using System.Reflection;

namespace Reflector.Application
{
	internal class AddIn : IAddIn, IDisposable
	{
		private String location;
		private Assembly assembly;
		private PackageCollection packages = new PackageCollection();

		public AddIn(String location, Assembly assembly)
		{
			this.location = location;
			this.assembly = assembly;
		}

		public void Dispose()
		{
			Unload();
		}

		public void Load(IServiceProvider serviceProvider)
		{
			// A type is created only if it is concrete and implements IPackage, and it needs a
			// public parameterless constructor. A package is added only after its Load returns, so
			// if one throws, the earlier ones stay listed and later types are not created.
			Type[] types = assembly.GetTypes();
			foreach (Type type in types)
			{
				if (typeof(IPackage).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
				{
					IPackage package = (IPackage) Activator.CreateInstance(type);
					package.Load(serviceProvider);
					packages.Add(package);
				}
			}
		}

		public void Unload()
		{
			// Unload leaves the packages in the collection.
			foreach (IPackage package in packages)
			{
				package.Unload();
			}
		}

		public String Name
		{
			get { return assembly.GetName().Name; }
		}

		public String Location 
		{
			get { return location; }
		}

		public IPackageCollection Packages
		{
			get { return packages; }
		}

		private class PackageCollection : CollectionBase, IPackageCollection
		{
			public void Add(IPackage package)
			{
				List.Add(package);
			}

			public IPackage this[int index]
			{
				get { return ((IPackage)List[index]); }
			}
		}
	}
}
