/*
 * A mutable method reference that holds the signature by name, declaring type, return type,
 * parameters and calling-convention flags. Resolve finds the matching declaration by walking from
 * the declaring type up through its base types, and caches the hit weakly. Token is filled lazily
 * from the resolved declaration. Equality and ordering use the Equality helpers, and the hash uses
 * only the name.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class MethodReference : IMethodReference, IMemberReference, IMetadataItem, IMethodSignature, IGenericArgumentProvider, IComparable
	{
    	/// <summary>
    	/// Weak cache of the last resolved declaration; after collection Resolve searches the type
    	/// hierarchy again.
    	/// </summary>
    	private WeakReference m_weakReference;
    	private ICustomAttributeCollection m_customAttributes;
		private IType m_declaringType;
		private string m_name;
		private ITypeCollection m_genericArguments;
    	private IMethodReturnType m_returnType;
    	private IParameterDeclarationCollection m_parameters;
    	/// <summary>
    	/// Instance methods are assumed by default, so static references must clear this
    	/// explicitly.
    	/// </summary>
    	private bool m_hasThis = true;
    	private bool m_explicitThis;
    	private MethodCallingConvention m_callingConvention;
		/// <summary>
		/// -1 marks a token that has not been set yet; the Token getter replaces it from the
		/// resolved declaration.
		/// </summary>
		private int m_token = -1;
    	private IMethodReference m_genericMethod;
    
    	/// <summary>
    	/// Resolves a reference to its declaration.
    	/// </summary>
    	/// <returns>The <see cref="IMethodDeclaration"/> for the reference if the item is resolved within the assembly; otherwise, <c>null</c>.</returns>
    	public IMethodDeclaration Resolve()
    	{
        	if (m_weakReference != null) 
        	{
        		IMethodDeclaration cached = (IMethodDeclaration)m_weakReference.Target;
        		if (cached != null)
        		{
        			return cached;
        		}
        	}
        	
        	// Without a declaring type that is a type reference, such as an unset one, there is
        	// nowhere to search, and the result is null.
        	ITypeReference typeReference = this.DeclaringType as ITypeReference;
        	if (typeReference == null) 
        	{
        		return null;
			}
			
			// Searches the declaring type first and then each base type in turn, so a method
			// inherited from a base class resolves to the base declaration. The search stops when
			// a type cannot be resolved or the chain ends.
			do 
			{
				ITypeDeclaration typeDeclaration = typeReference.Resolve();
				if (typeDeclaration == null) 
				{
					return null;
				}
        		IMethodDeclarationCollection methods = typeDeclaration.Methods;
        		for (int c = 0; c < methods.Count; c++)
        		{
        			IMethodDeclaration methodDeclaration = methods[c];
        			// The declaring type is left out of the match because the declaration found on
        			// a base type has a different declaring type than this reference.
        			if (Equality.MethodReferenceWithoutDeclaringTypeEquals(this, methodDeclaration))
        			{
        				m_weakReference = new WeakReference(methodDeclaration);
        				// The local methodDeclaration still holds the object strongly, so reading
        				// Target back right after creating the weak reference returns it.
        				return (IMethodDeclaration)m_weakReference.Target;
        			}
       			}
				typeReference = typeDeclaration.BaseType;
			}
			while (typeReference != null);
			return null;
		}
    
    	public int Token
    	{
    		set { m_token = value; }
    		get 
    		{
    			// Resolved lazily and then stored, so later reads skip Resolve. If resolution
    			// fails, Resolve returns null and this line throws NullReferenceException.
    			if (m_token == -1)
    			{
    				m_token = this.Resolve().Token;
    			}
    			return m_token; 
    		}
    	}
    
    	public IMethodReference GenericMethod
    	{
    		set { m_genericMethod = value; }
    		get { return m_genericMethod; }
    	}
    	
		public ITypeCollection GenericArguments
		{
			get 
			{
				if (m_genericArguments == null)
				{
					m_genericArguments = new TypeCollection();
				}
				return m_genericArguments;
			}
		}
    	public IType DeclaringType
    	{
    		set { m_declaringType = value; }
    		get { return m_declaringType; }
    	}
    	public IMethodReturnType ReturnType
    	{
    		set { m_returnType = value; }
    		get { return m_returnType; }
    	}
    	public IParameterDeclarationCollection Parameters
    	{
			get 
			{
				if (m_parameters == null)
				{
					m_parameters = new ParameterDeclarationCollection();
				}
				return m_parameters;
			}
    	}
    	public string Name
    	{
    		set { m_name = value; }
    		get { return m_name; }
    	}
    	
		public MethodCallingConvention CallingConvention
		{ 
			set { m_callingConvention = value; } 
			get { return m_callingConvention; } 
		}
    	
		public bool HasThis
		{ 
    		set { m_hasThis = value; }
    		get { return m_hasThis; }
		}
    	
		public bool ExplicitThis
		{ 
    		set { m_explicitThis = value; }
    		get { return m_explicitThis; }
		}

    	public ICustomAttributeCollection Attributes
    	{
    		get
    		{
    			if (m_customAttributes == null)
    			{
    				m_customAttributes = new CustomAttributeCollection();
    			}
    			return m_customAttributes;
    		}
    	}
    	
    	public override bool Equals(object obj)
    	{
			if (this == obj) 
			{
				return true;
			}
			IMethodReference methodReference = obj as IMethodReference;
			// Equality is decided by the shared helper; generic arguments are not compared
			// separately here, unlike the instance classes.
			return (methodReference != null) && Equality.MethodReferenceEquals(this, methodReference);
		}
    
		public override int GetHashCode()
		{
			// A null Name throws here.
			return this.Name.GetHashCode();
		}
		
		public int CompareTo(object obj)
		{
			if (this == obj) return 0;
			IMethodReference methodReference = obj as IMethodReference;
			// Non-method arguments throw NotSupportedException here, where the instance classes
			// throw ArgumentException.
			if (methodReference != null)
				return Equality.MethodReferenceCompareTo(this, methodReference);
			else
				throw new NotSupportedException();
		}
	}
}
