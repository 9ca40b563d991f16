/*
 * Holds one module of an assembly in memory: its name, location, a Guid version, runtime and PE
 * header values, and lazily created collections of types, references, unmanaged resources and
 * attributes. A module resolves to itself. Ordering compares names against any module reference.
 * Context always reads null and refuses assignment.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class Module : IModule, IModuleReference, IComparable, ICustomAttributeProvider
	{
		private IAssembly m_assembly;
		private string m_location;
		private string m_name;
		/// <summary>
		/// The version is a Guid rather than a numeric version.
		/// </summary>
		private Guid m_version;
		private string m_targetRuntimeVersion;
		private int m_fileAlignment;
		private ICustomAttributeCollection m_attributes;
		private ITypeDeclarationCollection m_types;
		private IAssemblyReferenceCollection m_assemblyReferences;
		private IModuleReferenceCollection m_moduleReferences;
		private IUnmanagedResourceCollection m_unmanagedResources;
		private bool m_pe32Plus;
		private bool m_required32Bit;
		
		public int CompareTo(object obj)
		{
			// Orders by name with the string's culture-sensitive CompareTo; a null Name on this
			// module throws, and anything that is not a module reference throws ArgumentException.
			IModuleReference moduleRef = obj as IModuleReference;
			if (moduleRef != null)
				return this.Name.CompareTo(moduleRef.Name);
			else
				throw new ArgumentException("Argument must be module name", "obj");
		}
		
		/// <summary>
		/// Already a full module, so resolving returns the same instance.
		/// </summary>
		public IModule Resolve()
		{
			return this;
		}
		
		public string Name
		{
			get { return m_name; }
			set
			{
				// Assigning only when the value differs has the same effect as assigning directly.
				if (m_name != value)
				{
					m_name = value;
				}
			}
		}
		public string Location
		{
			get { return m_location; }
			set
			{
				if (m_location != value)
				{
					m_location = value;
				}
			}
		}
		public Guid Version
		{
			get { return m_version; }
			set
			{
				if (m_version != value)
				{
					m_version = value;
				}
			}
		}

		public string TargetRuntimeVersion
		{
			get { return m_targetRuntimeVersion; }
			set { m_targetRuntimeVersion = value; }
		}

		public int FileAlignment
		{
			get { return m_fileAlignment; }
			set { m_fileAlignment = value; }
		}
		
		public IAssembly Assembly
		{
			get { return m_assembly; }
			set
			{
				if (!object.ReferenceEquals(m_assembly, value)) 
				{
					m_assembly = value;
				}
			}
		}
		
		public IModule Context
		{
			// Always reads as null; any assignment throws NotSupportedException.
			get { return null; }
			set { throw new NotSupportedException("Unable to set context of lazy loaded module.");  }
		}

		public ITypeDeclarationCollection Types
		{
			get 
			{
				// Each collection below is created on first read, so callers can add to it at once
				// and never get null.
				if (m_types == null)
				{
					m_types = new TypeDeclarationCollection();
				}
				return m_types;
			}
		}
		public IAssemblyReferenceCollection AssemblyReferences
		{
			get 
			{
				if (m_assemblyReferences == null)
				{
					m_assemblyReferences = new AssemblyReferenceCollection();
				}
				return m_assemblyReferences;
			}
		}
		public IModuleReferenceCollection ModuleReferences
		{
			get 
			{
				if (m_moduleReferences == null)
				{
					m_moduleReferences = new ModuleReferenceCollection();
				}
				return m_moduleReferences;
			}
		}
		public IUnmanagedResourceCollection UnmanagedResources
		{
			get 
			{
				if (m_unmanagedResources == null)
				{
					m_unmanagedResources = new UnmanagedResourceCollection();
				}
				return m_unmanagedResources;
			}
		}
		public ICustomAttributeCollection Attributes
		{
			get 
			{
				if (m_attributes == null)
				{
					m_attributes = new CustomAttributeCollection();
				}
				return m_attributes;
			}
		}

		/// <summary>
		/// Stored only; nothing in this class reads or checks it.
		/// </summary>
		public bool Pe32Plus
		{
			get { return m_pe32Plus; }
			set { m_pe32Plus = value; }
		}

		public bool Required32Bit
		{
			get { return m_required32Bit; }
			set { m_required32Bit = value; }
		}
	}
}
