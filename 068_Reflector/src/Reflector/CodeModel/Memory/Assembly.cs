/*
 * Holds a loaded assembly's identity, metadata and content collections in memory. It resolves to
 * itself, while its equality goes through the owning assembly manager's comparer when one is set
 * and otherwise through Equality. The Resources, Modules and Attributes collections are created on
 * first read, so they are never null.
 */
using System;
using System.Reflection;
using Reflector.CodeModel;
using Reflector;

namespace Reflector.CodeModel.Memory
{
public class Assembly : IAssembly, IAssemblyLocation, IAssemblyReference, IComparable, ICustomAttributeProvider
{
	private IAssemblyManager assemblyManager;
	private AssemblyType type;
	private string location;
	private string name;
	private Version version;
	private string culture;
	private byte[] publicKey;
	private byte[] publicKeyToken;
	private byte[] hashValue;
	private bool retargetable;
	private HashAlgorithm hashAlgorithm;
	private IMethodDeclaration entryPoint;
	private IModuleCollection modules;
	private IResourceCollection resources;
	private ICustomAttributeCollection attributes;


	public IAssembly Resolve()
	{
		// Already a loaded assembly, so resolving needs no lookup.
		return this; 
	}

	public IModule Context 
	{
		// An assembly has no containing module here: the getter always returns null and the setter
		// always throws.
		get { return null; }
		set 
		{ 
			throw new NotSupportedException("The member cannot be set for instances of this type.");
		}
	}

	public IAssemblyManager AssemblyManager
	{
		get { return this.assemblyManager; }
		set { if (value != this.assemblyManager) this.assemblyManager = value; }
	}

	public AssemblyType Type 
	{
		get { return this.type; }
		set { this.type = value; }
	}

	public string Name
	{
		get { return this.name; }
		set { if (value != this.name) this.name = value; }
	}

	public string Culture 
	{
		get { return this.culture; }
		set { if (value != this.culture) this.culture = value; }
	}

	public byte[] HashValue 
	{
		get { return this.hashValue; }
		set { if (value != this.hashValue) this.hashValue = value; }
	}

	public bool Retargetable 
	{
		get { return this.retargetable; }
		set { this.retargetable = value; }
	}

	public byte[] PublicKey 
	{
		get { return this.publicKey; }
		set { if (value != this.publicKey) this.publicKey = value; }
	}

	public byte[] PublicKeyToken 
	{
		get { return this.publicKeyToken; }
		set { if (value != this.publicKeyToken) this.publicKeyToken = value; }
	}

	public Version Version 
	{
		get { return this.version; }
		set { if (value != this.version) this.version = value; }
	}

	public string Location 
	{
		get { return this.location; }
		set { if (value != this.location) this.location = value; }
	}

	public IMethodDeclaration EntryPoint
	{
		get { return this.entryPoint; }
		set { if (value != this.entryPoint) this.entryPoint = value; }
	}

	public HashAlgorithm HashAlgorithm 
	{
		get { return this.hashAlgorithm; }
		set { if (value != this.hashAlgorithm) this.hashAlgorithm = value; }
	}

	public IResourceCollection Resources 
	{
		get 
		{ 
			if (this.resources == null)
				this.resources = new ResourceCollection();
	
			return this.resources; 
		}
	}
	public IModuleCollection Modules
	{
		get 
		{ 
			if (this.modules == null)
				this.modules = new ModuleCollection();
	
			return this.modules; 
		}
	}
	
	public ICustomAttributeCollection Attributes 
	{
		get 
		{ 
			if (this.attributes == null)
				this.attributes = new CustomAttributeCollection();

			return this.attributes; 
		}
	}
		
	public string Status
	{
		// Always empty.
		get { return string.Empty; }
	}
	

	public override bool Equals(object obj)
	{
		if (this == obj) return true;
		
		IAssemblyReference assemblyReference = obj as IAssemblyReference;
		if (assemblyReference != null)
		{
			// Reads the manager without a null check, so the AssemblyManager property must be set
			// before Equals is used.
			if (this.assemblyManager.Comparer != null)
				return this.assemblyManager.Comparer.Equals(this, assemblyReference);
			
			// Any IAssemblyReference is accepted here, so an Assembly can compare equal to a plain
			// reference that names it.
			return Equality.AssemblyReferenceEquals(this, assemblyReference);
		}
		return false;
	}

	public override int GetHashCode()
	{
		// Hashes the name alone.
		return this.Name.GetHashCode();
	}
	
	public override string ToString()
	{
		return Equality.AssemblyReferenceToString(this);
	}
	
	public int CompareTo(object obj) 
	{
		IAssemblyReference assemblyReference = obj as IAssemblyReference;
		if (assemblyReference != null)
			return Equality.AssemblyReferenceCompareTo(this, assemblyReference);
		// A null or non-reference argument throws instead of being ordered.
		throw new ArgumentException("CodeModel.AssemblyNotExpected.", "obj");
	}

}
}
