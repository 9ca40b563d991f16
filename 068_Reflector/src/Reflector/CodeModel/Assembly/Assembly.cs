/*
 * Loads an assembly from a file by reading its main module and then every module that module
 * lists. Name, version, key and other identity data come from the assembly reference of the first
 * module that has one. The constructor catches any failure while loading and keeps it in the
 * exception field, after which Status returns its message, IsAvailable is false, and Resources,
 * Attributes, Type and EntryPoint fall back to empty values. Reading Attributes asks the first
 * module to decode assembly attributes before returning the list that AddCustomAttribute builds.
 * Every identity setter throws, so an instance is read-only once loaded.
 */
using System;
using System.Collections;
using System.IO;
using System.Globalization;
using Reflector;
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;
using Reflector.Application.Util;

namespace Reflector.CodeModel.Assembly
{
	internal class Assembly : IAssembly2, IAssembly, IAssemblyLocation, IAssemblyReference, IComparable, ICustomAttributeProvider, IDisposable
	{
		private string location;
		private Exception exception;
		private HashAlgorithm hashAlgorithm;
		private IAssemblyReference assemblyReference;
		private IAssemblyManager assemblyManager;
		private ICustomAttribute[] customAttributes;
		private IModuleCollection modules;
		/// <summary>
		/// One reader is shared by every instance; Dispose passes this instance to its Unload.
		/// </summary>
		private static DocumentationReader documentationReader = new DocumentationReader();

		public Assembly(IAssemblyManager assemblyManager, string fileName)
		{
			this.exception = null;
			this.location = fileName;
			this.assemblyManager = assemblyManager;
			this.customAttributes = null;
			this.modules = new ModuleCollection();
			this.assemblyReference = null;
			this.hashAlgorithm = HashAlgorithm.None;

			try
			{
				string moduleName;
				string path;
				try
				{
					moduleName = Path.GetFileName(fileName);
					path = Path.GetDirectoryName(fileName);
				}
				catch (ArgumentException)
				{
					// Path methods throw ArgumentException on invalid characters such as quotes,
					// so the path is retried with quotes stripped, and the stripped name is also
					// the one used for the listed modules below.
					fileName = FileSystemUtils.StripQuotesFromPath(fileName);
					moduleName = Path.GetFileName(fileName);
					path = Path.GetDirectoryName(fileName);
				}
				LoadModule(moduleName, path);

				// modules.Count is read again on each pass, so modules added by LoadModule inside
				// this loop are asked for their own lists too; for example, a main module listing
				// A and B raises Count to 3, and the loop visits all three.
				for (int i = 0; i < modules.Count; i++)
				{
					Module module = modules[i] as Module;
					string[] moduleNames = module.GetModules();
					for (int j = 0; j < moduleNames.Length; j++)
					{
						LoadModule(moduleNames[j], Path.GetDirectoryName(fileName));
					}
				}

				// A file that loads but gives no assembly reference from any module is recorded as
				// a failure through the catch below.
				if (this.assemblyReference == null)
					throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, "Could not find an AssemblyReference associated with {0}", fileName));
			}
			catch (Exception exception)
			{
				// The error is kept instead of thrown, so Name still falls back to the file name,
				// and Status and ToString report the message.
				this.exception = exception;
			}
		}

		public void Dispose()
		{
			Assembly.documentationReader.Unload(this);
		}
		public int CompareTo(object obj)
		{
			IAssembly assembly = obj as IAssembly;
			// Two assemblies at the same Location compare as 0 whether or not they loaded, since
			// this class's Status is never null; otherwise the identity comparison decides, and
			// any other object throws ArgumentException.
			if (this.Status != null && assembly != null && assembly.Status != null && this.Location == assembly.Location)
			{
				return 0;
			}
			IAssemblyReference assemblyReference = obj as IAssemblyReference;
			if (assemblyReference != null)
			{
				return Equality.AssemblyReferenceCompareTo(this, assemblyReference);
			}
			throw new ArgumentException("obj is not a valid argument", "obj");
		}
		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}
			IAssemblyReference assemblyReference = obj as IAssemblyReference;
			if (assemblyReference != null)
			{
				// A comparer set on the manager takes priority over the default identity
				// comparison.
				if (this.assemblyManager.Comparer != null)
				{
					return this.assemblyManager.Comparer.Equals(this, assemblyReference);
				}
				return Equality.AssemblyReferenceEquals(this, assemblyReference);
			}
			return false;
		}
		public override int GetHashCode()
		{
			// Hashes by Name only; without an assembly reference, Name is the file name without
			// extension.
			return this.Name.GetHashCode();
		}
		public IAssembly Resolve()
		{
			return this;
		}

		#region IAssembly Members
		public string Location
		{
			get { return this.location; }
			set { throw new NotSupportedException(); }
		}

		public IModuleCollection Modules
		{
			get { return this.modules; }
		}

		public IResourceCollection Resources
		{
			get
			{
				// Resources come only from the first module, which is the one loaded from the
				// constructor's file.
				if (this.exception == null && this.Modules.Count > 0)
				{
					Module module = modules[0] as Module;
					return new ResourceCollection(module.GetResources());
				}

				return new ResourceCollection(new IResource[0]);
			}
		}
		#endregion

		#region IAssemblyReference Members
		public string Name
		{
			get
			{
				if (this.assemblyReference != null)
					return this.assemblyReference.Name;

				// Without an assembly reference the file name without extension is used, e.g. a
				// location of C:\lib\Foo.dll gives Foo; a location that Path rejects is returned
				// whole.
				string name;
				try
				{
					name = Path.GetFileNameWithoutExtension(this.location);
				}
				catch (ArgumentException)
				{
					name = this.location;
				}
				return name;
			}
			set { throw new NotSupportedException(); }
		}

		public Version Version
		{
			get
			{
				if (this.assemblyReference != null)
					return this.assemblyReference.Version;

				return null;
			}
			set { throw new NotSupportedException(); }
		}

		public string Culture
		{
			get	
			{ 
				if (this.assemblyReference != null)
					return this.assemblyReference.Culture;

				return null;
			}
			set { throw new NotSupportedException(); }
		}

		public byte[] PublicKey
		{
			get
			{
				if (this.assemblyReference != null)
					return this.assemblyReference.PublicKey;

				return null;
			}
			set { throw new NotSupportedException(); }
		}

		public byte[] PublicKeyToken
		{
			get
			{
				if (this.assemblyReference != null)
					return this.assemblyReference.PublicKeyToken;

				return null;
			}
			set { throw new NotSupportedException(); }
		}

		public byte[] HashValue
		{
			get
			{
				if (this.assemblyReference != null)
					return this.assemblyReference.HashValue;

				return null;
			}
			set { throw new NotSupportedException(); }
		}

		public bool Retargetable
		{
			get
			{
				if (this.assemblyReference != null)
					return this.assemblyReference.Retargetable;

				return false;
			}
			set { throw new NotSupportedException(); }
		}
		#endregion

		#region IAssemblyLocation Members
		public IModule Context
		{
			get { return null; }
			set { throw new NotSupportedException(); }
		}
		#endregion

		#region IAssembly2 Members
		public IAssemblyManager AssemblyManager
		{
			get { return assemblyManager; }
			set { throw new NotSupportedException(); }
		}

		public string Status
		{
			get
			{
				if (this.exception != null)
					return this.exception.Message;

				// An empty string, not null, signals a successful load.
				return String.Empty;
			}
		}
		#endregion

		#region ICustomAttributeProvider Members
		public ICustomAttributeCollection Attributes
		{
			get
			{
				if (this.exception == null && this.modules.Count > 0 )
				{
					Module module = modules[0] as Module;
					// The first module is asked to decode assembly-level attributes on every read
					// of this property, before the list is returned.
					module.DecodeAssemblyCustomAttributes();
				}

				if (this.customAttributes == null)
					return CustomAttributeCollection.Empty;

				// A new wrapper is built over the current array on each read.
				return new CustomAttributeCollection(this.customAttributes);
			}
		}
		#endregion

		#region IAssembly Members
		public HashAlgorithm HashAlgorithm
		{
			get { return this.hashAlgorithm; }
			set { throw new NotSupportedException(); }
		}

		public AssemblyType Type
		{
			get
			{
				if (this.exception == null && this.modules.Count > 0 )
				{
					Module module = modules[0] as Module;
					return module.Type;
				}

				return AssemblyType.None;
			}
			set { throw new NotSupportedException(); }
		}

		public IMethodDeclaration EntryPoint
		{
			get
			{
				if (this.exception == null && this.modules.Count > 0 )
				{
					Module module = modules[0] as Module;
					return module.EntryPoint;
				}

				return null;
			}
			set { throw new NotSupportedException(); }
		}
		#endregion

		public override string ToString()
		{
			if (exception == null)
			{
				return Equality.AssemblyReferenceToString(this);
			}
			return Name + " couldn't load " + exception.Message;
		}

		internal string GetDocumentation(object value)
		{
			return Assembly.documentationReader.GetDocumentation(value);
		}

		internal void LoadModule(string moduleName, string path)
		{
			// Case-insensitive linear search, so a module already loaded under any casing is not
			// loaded a second time.
			int index = 0;
			while (index < this.modules.Count)
			{
				if (moduleName.ToLower(CultureInfo.InvariantCulture) == this.modules[index].Name.ToLower(CultureInfo.InvariantCulture))
				{
					break;
				}
				index++;
			}

			if (index >= this.modules.Count)
			{
				string text2 = Path.Combine(path, moduleName);
				// Existence is tested on the expanded path, while the unexpanded path is the one
				// passed to Module.
				if (!File.Exists(EnvironmentVariable.ExpandEnvironmentVariables(text2)))
				{
					throw new IOException(string.Format(CultureInfo.InvariantCulture, "Could not find {0}", new object[] { text2 }));
				}
				Module module = new Module(assemblyManager, this, text2);
				// The module is added before the metadata check, so a module without metadata
				// stays in the list even though the constructor then records the error.
				modules.Add(module);

				if (!module.HasMetaData)
				{
					throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Could not load module {0}, most likely because the headers are corrupted", new object[] { text2 }));
				}

				// Each loaded module overwrites the hash algorithm, so the last one loaded wins,
				// while only the first assembly reference found is kept.
				this.hashAlgorithm = module.HashAlgorithm;
				if (this.assemblyReference == null && module.AssemblyReference != null)
				{
					this.assemblyReference = module.AssemblyReference;
				}
			}
		}
		internal void AddCustomAttribute(ICustomAttribute customAttribute)
		{
			if (this.customAttributes == null)
			{
				// The array grows by one per call by copying existing items; e.g. a third
				// attribute makes a length-3 array holding the previous two plus the new one.
				this.customAttributes = new ICustomAttribute[] { customAttribute };
				return;
			}
			ICustomAttribute[] array = this.customAttributes;
			this.customAttributes = new ICustomAttribute[array.Length + 1];
			array.CopyTo(this.customAttributes, 0);
			this.customAttributes[array.Length] = customAttribute;
		}

		public bool IsAvailable
		{
			// True only when loading raised no error, matching an empty Status.
			get { return this.exception == null; }
		}
	}
}
