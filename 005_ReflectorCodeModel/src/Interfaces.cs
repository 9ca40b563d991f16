using Reflector.CodeModel;

namespace Reflector.CodeModel
{
	#region Code Model

	#region Frameworks

	#region Enumerations

	#region AssemblyType

	/// <summary>
	/// Specifies the type of an assembly.
	/// </summary>
	public enum AssemblyType
	{
		/// <summary>
		/// Indicates that the assembly type has not been specified.
		/// </summary>
		None = 0,

		/// <summary>
		/// Indicates that the assembly is a console application.
		/// </summary>
		Console,

		/// <summary>
		/// Indicates that the assembly is an windowed application.
		/// </summary>
		Application,

		/// <summary>
		/// Indicates that the assembly is a library.
		/// </summary>
		Library
	}

	#endregion

	#region BinaryOperator

	/// <summary>
	/// Specifies a binary operator.
	/// </summary>
	public enum BinaryOperator
	{
		/// <summary>
		/// The order gives each operator its numeric value; reordering changes stored or compared
		/// values.
		/// </summary>
		Add,
		Subtract,
		Multiply,
		Divide,
		Modulus,
		ShiftLeft,
		ShiftRight,
		IdentityEquality,
		IdentityInequality,
		ValueEquality,
		ValueInequality,
		BitwiseOr,
		BitwiseAnd,
		BitwiseExclusiveOr,
		BooleanOr,
		BooleanAnd,
		LessThan,
		LessThanOrEqual,
		GreaterThan,
		GreaterThanOrEqual
	}

	#endregion

	#region ExceptionHandlerType

	/// <summary>
	/// Specifies in which type of a exception handler block.
	/// </summary>
	public enum ExceptionHandlerType
	{
		/// <summary>
		/// This is a finally block.
		/// </summary>
		Finally,

		/// <summary>
		/// This is a catch block.
		/// </summary>
		Catch,

		/// <summary>
		/// This is a filter block.
		/// </summary>
		Filter,

		/// <summary>
		/// This is a fault block.
		/// </summary>
		Fault
	}

	#endregion

	#region FieldVisibility

	/// <summary>
	/// Specifies the accessibility of a field.
	/// </summary>
	public enum FieldVisibility
	{
		/// <summary>
		/// Indicates that the field is accesible within the assembly, but not from the outside.
		/// </summary>
		PrivateScope = 0,

		/// <summary>
		/// Indicates that the field is private and can only be accessed from the type that declares it.
		/// </summary>
		Private,

		/// <summary>
		/// Indicates that the field is accesible to all types that derive from the type that declares it, but only within the same assembly.
		/// </summary>
		FamilyAndAssembly,

		/// <summary>
		/// Indicates that the field is accesible to all types within the same assembly.
		/// </summary>
		Assembly,

		/// <summary>
		/// Indicates that the field is accesible to all types that derive from the type that declares it.
		/// </summary>
		Family,

		/// <summary>
		/// Indicates that the field is accesible to all types that derive from the type that declares it, and to all types within the same assembly.
		/// </summary>
		FamilyOrAssembly,

		/// <summary>
		/// Indicates that the field is public and accesible to all types.
		/// </summary>
		Public
	}

	#endregion

	#region GenericParameterVariance

	/// <summary>
	/// Specifies the variance of a generic parameter.
	/// </summary>
	public enum GenericParameterVariance
	{
		/// <summary>
		/// The generic parameter is not co-variant or cont-variant.
		/// </summary>
		NonVariant,

		/// <summary>
		/// The generic parameter is co-variant.
		/// </summary>
		Covariant,

		/// <summary>
		/// The generic parameter is cont-variant.
		/// </summary>
		Contravariant
	}

	#endregion

	#region HashAlgorithm

	/// <summary>
	/// Specifies the algorithm used to hash assembly files.
	/// </summary>
	public enum HashAlgorithm
	{
		/// <summary>
		/// The assembly has not been hashed.
		/// </summary>
		None = 0,

		/// <summary>
		/// The assembly is hashed using the MD5 algorithm.
		/// </summary>
		MD5 = 0x00008003,

		/// <summary>
		/// The assembly is hashed using the SHA1 algorithm.
		/// </summary>
		SHA1 = 0x00008004
	}

	#endregion

	#endregion

	#region Interfaces

	#region IAddressDereferenceExpression

	/// <summary>
	/// Represents an indirect reference.
	/// </summary>
	public interface IAddressDereferenceExpression : IExpression, IHasIlOffset
	{
		/// <summary>
		/// Gets or sets the referenced expression.
		/// </summary>
		IExpression Expression
		{
			get;
			set;
		}
	}

	#endregion

	#region IAddressOfExpression

	/// <summary>
	/// Represents an indirect reference.
	/// </summary>
	public interface IAddressOfExpression : IExpression, IHasIlOffset
	{
		/// <summary>
		/// Gets or sets the referenced expression.
		/// </summary>
		IExpression Expression
		{
			get;
			set;
		}
	}

	#endregion

	#region IAddressOutExpression

	/// <summary>
	/// Represents an out argument reference.
	/// </summary>
	public interface IAddressOutExpression : IExpression, IHasIlOffset
	{
		/// <summary>
		/// Gets or sets the referenced expression.
		/// </summary>
		IExpression Expression
		{
			get;
			set;
		}
	}

	#endregion

	#region IAddressReferenceExpression

	/// <summary>
	/// Represents a reference.
	/// </summary>
	public interface IAddressReferenceExpression : IExpression, IHasIlOffset
	{
		/// <summary>
		/// Gets or sets the referenced expression.
		/// </summary>
		IExpression Expression
		{
			get;
			set;
		}
	}

	#endregion

	#region IAnonymousMethodExpression

	/// <summary>
	/// Represents an expression that contains an anonymous method.
	/// </summary>
	public interface IAnonymousMethodExpression : IExpression, IHasIlOffset
	{
		/// <summary>
		/// Gets or sets the method delegate type.
		/// </summary>
		IType DelegateType
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the method parameters.
		/// </summary>
		IParameterDeclarationCollection Parameters
		{
			get;
		}

		/// <summary>
		/// Gets or sets the method return type.
		/// </summary>
		IMethodReturnType ReturnType
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the body (implementation) of the method.
		/// </summary>
		IBlockStatement Body
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets captured method declaration.
		/// </summary>
		IMethodDeclaration CapturedMethodDeclaration
		{
			get;
			set;
		}
	}

	#endregion

	#region IArgumentReferenceExpression

	/// <summary>
	/// Represents an expression that references a method argument.
	/// </summary>
	public interface IArgumentReferenceExpression : IExpression, IHasIlOffset
	{
		/// <summary>
		/// Gets or sets the referenced parameter.
		/// </summary>
		IParameterReference Parameter
		{
			get;
			set;
		}
	}

	#endregion

	#region IArrayCreateExpression

	/// <summary>
	/// Represents an expression that creates a new array.
	/// </summary>
	public interface IArrayCreateExpression : IExpression, IHasIlOffset
	{
		/// <summary>
		/// Gets or sets the array type.
		/// </summary>
		IType Type
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the array size dimensions.
		/// </summary>
		IExpressionCollection Dimensions
		{
			get;
		}

		/// <summary>
		/// Gets or sets the array initializer.
		/// </summary>
		IBlockExpression Initializer
		{
			get;
			set;
		}
	}

	#endregion

	#region IArrayDimension

	/// <summary>
	/// Represents a array dimension.
	/// </summary>
	public interface IArrayDimension
	{
		/// <summary>
		/// Gets or sets the lower array bound.
		/// </summary>
		int LowerBound
		{
			// Inclusive bounds for one array dimension.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the upper array bound.
		/// </summary>
		int UpperBound
		{
			get;
			set;
		}
	}

	#endregion

	#region IArrayDimensionCollection

	/// <summary>
	/// Represents a collection of <see cref="IArrayDimension"/> elements.
	/// </summary>
	public interface IArrayDimensionCollection : System.Collections.ICollection
	{
		/// <summary>
		/// Removes all elements from the collection.
		/// </summary>
		void Clear();

		/// <summary>
		/// Adds an element to the end of the collection.
		/// </summary>
		/// <param name="value">The object to add to the collection.</param>
		void Add(IArrayDimension value);

		/// <summary>
		/// Adds the elements of a collection to the end of the collection.
		/// </summary>
		/// <param name="value">The collection whose elements should be added to the the collection.</param>
		void AddRange(System.Collections.ICollection value);

		/// <summary>
		/// Removes the first occurrence of specific object from the collection.
		/// </summary>
		/// <param name="value">The object to remove from the collection.</param>
		void Remove(IArrayDimension value);

		/// <summary>
		/// Inserts an element into the collection at the specified index.
		/// </summary>
		/// <param name="index">The index at which value is inserted.</param>
		/// <param name="value">The object to insert in the collection.</param>
		void Insert(int index, IArrayDimension value);

		/// <summary>
		/// Removes the element at a specified index.
		/// </summary>
		/// <param name="index">The index of the element to remove.</param>
		void RemoveAt(int index);

		/// <summary>
		/// Determines whether an element is in the collection.
		/// </summary>
		/// <param name="value">The object to locate in the collection.</param>
		/// <returns>True if value is found in the collection; otherwise, False.</returns>
		new bool Contains(IArrayDimension value);

		/// <summary>
		/// Searches for the specified object and returns the zero-based index of its first occurrence in the collection.
		/// </summary>
		/// <param name="value">The object to locate in the collection.</param>
		/// <returns>The zero-based index of the first occurrence of value in the collection (if found); otherwise, -1.</returns>
		int IndexOf(IArrayDimension value);

		/// <summary>
		/// Gets or sets the object at the specified index within the collection.
		/// </summary>
		IArrayDimension this[int index]
		{
			get;
			set;
		}
	}

	#endregion

	#region IArrayIndexerExpression

	/// <summary>
	/// Represents an array indexer.
	/// </summary>
	public interface IArrayIndexerExpression : IExpression, IHasIlOffset
	{
		/// <summary>
		/// Gets or sets the target expression.
		/// </summary>
		IExpression Target
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the indexer expressions.
		/// </summary>
		IExpressionCollection Indices
		{
			get;
		}
	}

	#endregion

	#region IArrayType

	/// <summary>
	/// Represents a array type.
	/// </summary>
	public interface IArrayType : IType, System.IComparable
	{
		/// <summary>
		/// Gets or sets the array element type.
		/// </summary>
		IType ElementType
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the array dimensions.
		/// </summary>
		IArrayDimensionCollection Dimensions
		{
			get;
		}
	}

	#endregion

	#region IAssembly

	/// <summary>
	/// Represents an assembly.
	/// </summary>
	public interface IAssembly : IAssemblyLocation, IAssemblyReference, System.IComparable, ICustomAttributeProvider
	{
		/// <summary>
		/// Gets or sets the assembly manager.
		/// </summary>
		IAssemblyManager AssemblyManager
		{
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the type of hashing used on the assembly.
		/// </summary>
		HashAlgorithm HashAlgorithm
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the assembly type.
		/// </summary>
		AssemblyType Type
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the entry point of the assembly.
		/// </summary>
		IMethodDeclaration EntryPoint
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the collection of modules contained in the assembly.
		/// </summary>
		IModuleCollection Modules
		{
			get;
		}

		/// <summary>
		/// Gets the collection of resources used in the assembly.
		/// </summary>
		IResourceCollection Resources
		{
			get;
		}

		/// <summary>
		/// Gets the assembly status.
		/// </summary>
		string Status
		{
			get;
		}
	}

	#endregion

	#region IAssemblyCache

	/// <summary>
	/// Defines a container for storing assemblies.
	/// </summary>
	public interface IAssemblyCache
	{
		/// <summary>
		/// Determines where a given assembly file is located.
		/// </summary>
		/// <param name="value">The assembly reference.</param>
		/// <param name="localPath">The local location to look in or prefer to use.</param>
		/// <returns>The assembly file location.</returns>
		string QueryLocation(IAssemblyReference value, string localPath);

		/// <summary>
		/// Gets a list of pre-known (already resolved) assemblies.
		/// </summary>
		IAssemblyLocationCollection Assemblies
		{
			get;
		}

		/// <summary>
		/// Gets a list of pre-known (already resolved) directories to search for assemblies.
		/// </summary>
		IStringCollection Directories
		{
			get;
		}
	}

	#endregion

	#region IAssemblyCollection

	/// <summary>
	/// Represents a collection of <see cref="IAssembly"/> elements.
	/// </summary>
	public interface IAssemblyCollection : System.Collections.ICollection
	{
		/// <summary>
		/// Removes all elements from the collection.
		/// </summary>
		void Clear();

		/// <summary>
		/// Adds an element to the end of the collection.
		/// </summary>
		/// <param name="value">The object to add to the collection.</param>
		void Add(IAssembly value);

		/// <summary>
		/// Removes the first occurrence of specific object from the collection.
		/// </summary>
		/// <param name="value">The object to remove from the collection.</param>
		void Remove(IAssembly value);

		/// <summary>
		/// Inserts an element into the collection at the specified index.
		/// </summary>
		/// <param name="index">The index at which value is inserted.</param>
		/// <param name="value">The object to insert in the collection.</param>
		void Insert(int index, IAssembly value);

		/// <summary>
		/// Removes the element at a specified index.
		/// </summary>
		/// <param name="index">The index of the element to remove.</param>
		void RemoveAt(int index);

		/// <summary>
		/// Determines whether an element is in the collection.
		/// </summary>
		/// <param name="value">The object to locate in the collection.</param>
		/// <returns>True if value is found in the collection; otherwise, False.</returns>
		new bool Contains(IAssembly value);

		/// <summary>
		/// Searches for the specified object and returns the zero-based index of its first occurrence in the collection.
		/// </summary>
		/// <param name="value">The object to locate in the collection.</param>
		/// <returns>The zero-based index of the first occurrence of value in the collection (if found); otherwise, -1.</returns>
		int IndexOf(IAssembly value);

		/// <summary>
		/// Gets or sets the object at the specified index within the collection.
		/// </summary>
		IAssembly this[int index]
		{
			get;
			set;
		}
	}

	#endregion

	#region IAssemblyComparer

	/// <summary>
	/// Represents an <see cref="IAssemblyReference"/> comparer interface.
	/// </summary>
	public interface IAssemblyComparer
	{
		/// <summary>
		/// Indicates whether two assembly representations are identical.
		/// </summary>
		/// <param name="assemblyReference1">The assembly reference to compare.</param>
		/// <param name="assemblyReference2">The other assembly reference to compare.</param>
		bool Equals(IAssemblyReference assemblyReference1, IAssemblyReference assemblyReference2);
	}

	#endregion

	#region IAssemblyLocation

	/// <summary>
	/// Represents an assembly file location.
	/// </summary>
	public interface IAssemblyLocation : IAssemblyReference, System.IComparable
	{
		/// <summary>
		/// Gets or sets the path of an assembly file.
		/// </summary>
		string Location
		{
			get;
			set;
		}
	}

	#endregion

	#region IAssemblyLocationCollection

	/// <summary>
	/// Represents a collection of <see cref="IAssemblyLocation"/> elements.
	/// </summary>
	public interface IAssemblyLocationCollection : System.Collections.ICollection
	{
		/// <summary>
		/// Gets the object at the specified index within the collection.
		/// </summary>
		IAssemblyLocation this[int index]
		{
			get;
		}
	}

	#endregion

	#region IAssemblyManager

	/// <summary>
	/// Represents an assembly manager.
	/// </summary>
	public interface IAssemblyManager
	{
		/// <summary>
		/// Occurs when an assembly file is loaded.
		/// </summary>
		event System.EventHandler AssemblyLoaded;

		/// <summary>
		/// Occurs when an assembly file is unloaded.
		/// </summary>
		event System.EventHandler AssemblyUnloaded;

		/// <summary>
		/// Loads an assembly from the specified location.
		/// </summary>
		/// <param name="location">The location of the assembly file.</param>
		/// <returns>The assembly.</returns>
		IAssembly LoadFile(string location);

		/// <summary>
		/// Saves an assembly file to the specified location.
		/// </summary>
		/// <param name="location">The location of the assembly file.</param>
		void SaveFile(IAssembly value, string location);

		/// <summary>
		/// Loads a given assembly file.
		/// </summary>
		/// <param name="value">The assembly reference.</param>
		/// <param name="localPath">The local location to look in or prefer to use.</param>
		/// <returns>The assembly.</returns>
		IAssembly Load(IAssemblyReference value, string localPath);

		/// <summary>
		/// Unloads a given assembly.
		/// </summary>
		/// <param name="value">The assembly file.</param>
		void Unload(IAssembly value);

		/// <summary>
		/// Gets a collection of assemblies currently loaded by the manager.
		/// </summary>
		IAssemblyCollection Assemblies
		{
			get;
		}

		/// <summary>
		/// Gets or sets the comparer for assembly references.
		/// </summary>
		IAssemblyComparer Comparer
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the resolver for assembly references.
		/// </summary>
		IAssemblyResolver Resolver
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the value of <b>Load Symbols</b> option.
		/// </summary>
		bool Symbols
		{
			get;
			set;
		}
	}

	#endregion

	#region IAssemblyReference

	/// <summary>
	/// Represents an assembly reference.
	/// </summary>
	public interface IAssemblyReference : System.IComparable
	{
		/// <summary>
		/// Gets or sets the containing <see cref="IModule"/>.
		/// </summary>
		IModule Context
		{
			get;
			set;
		}

		/// <summary>
		/// Resolves the assembly a given assembly reference.
		/// </summary>
		/// <returns>The <see cref="IAssembly"/> object for this assembly.</returns>
		IAssembly Resolve();

		/// <summary>
		/// Gets or sets the simple name of the assembly.
		/// </summary>
		string Name
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the version of the assembly.
		/// </summary>
		System.Version Version
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the culture of the assembly.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Culture")]
		string Culture
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the public key of the assembly.
		/// </summary>
		byte[] PublicKey
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the public key token of the assembly.
		/// </summary>
		byte[] PublicKeyToken
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the hash value of the assembly file.
		/// </summary>
		byte[] HashValue
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether there are multiple versions compliant of this assembly.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "bool")]
		bool Retargetable
		{
			get;
			set;
		}
	}

	#endregion

	#region IAssemblyReferenceCollection

	/// <summary>
	/// Represents a collection of <see cref="IAssemblyReference"/> elements.
	/// </summary>
	public interface IAssemblyReferenceCollection : System.Collections.ICollection
	{
		/// <summary>
		/// Removes all elements from the collection.
		/// </summary>
		void Clear();

		/// <summary>
		/// Adds an element to the end of the collection.
		/// </summary>
		/// <param name="value">The object to add to the collection.</param>
		void Add(IAssemblyReference value);

		/// <summary>
		/// Adds the elements of a collection to the end of the collection.
		/// </summary>
		/// <param name="value">The collection whose elements should be added to the the collection.</param>
		void AddRange(System.Collections.ICollection value);

		/// <summary>
		/// Removes the first occurrence of specific object from the collection.
		/// </summary>
		/// <param name="value">The object to remove from the collection.</param>
		void Remove(IAssemblyReference value);

		/// <summary>
		/// Inserts an element into the collection at the specified index.
		/// </summary>
		/// <param name="index">The index at which value is inserted.</param>
		/// <param name="value">The object to insert in the collection.</param>
		void Insert(int index, IAssemblyReference value);

		/// <summary>
		/// Removes the element at a specified index.
		/// </summary>
		/// <param name="index">The index of the element to remove.</param>
		void RemoveAt(int index);

		/// <summary>
		/// Determines whether an element is in the collection.
		/// </summary>
		/// <param name="value">The object to locate in the collection.</param>
		/// <returns>True if value is found in the collection; otherwise, False.</returns>
		new bool Contains(IAssemblyReference value);

		/// <summary>
		/// Searches for the specified object and returns the zero-based index of its first occurrence in the collection.
		/// </summary>
		/// <param name="value">The object to locate in the collection.</param>
		/// <returns>The zero-based index of the first occurrence of value in the collection (if found); otherwise, -1.</returns>
		int IndexOf(IAssemblyReference value);

		/// <summary>
		/// Gets or sets the object at the specified index within the collection.
		/// </summary>
		IAssemblyReference this[int index]
		{
			get;
			set;
		}
	}

	#endregion

	#region IAssemblyResolver

	/// <summary>
	/// Represents an <see cref="IAssemblyReference"/> resolver interface.
	/// </summary>
	public interface IAssemblyResolver
	{
		/// <summary>
		/// Resolves the specified assembly reference.
		/// </summary>
		/// <param name="value">The assembly reference to resolve.</param>
		/// <param name="localPath">Explicit path to an external file that contains the data.</param>
		/// <returns>The resolved assembly object.</returns>
		IAssembly Resolve(IAssemblyReference value, string localPath);
	}

	#endregion

	#region IAssignExpression

	/// <summary>
	/// Represents a assignment expression.
	/// </summary>
	public interface IAssignExpression : IExpression, IHasIlOffset
	{
		/// <summary>
		/// Gets or sets the assignment target.
		/// </summary>
		IExpression Target
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the expression from which the value is to assigned.
		/// </summary>
		IExpression Expression
		{
			get;
			set;
		}
	}

	#endregion

	#region IAttachEventStatement

	/// <summary>
	/// Represents a statement that attaches a listener to an event.
	/// </summary>
	public interface IAttachEventStatement : IStatement, IHasIlOffset
	{
		/// <summary>
		/// Gets or sets the attached event.
		/// </summary>
		IEventReferenceExpression Event
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the event listener.
		/// </summary>
		IExpression Listener
		{
			get;
			set;
		}
	}

	#endregion

	#region IBinaryExpression

	/// <summary>
	/// Represents a binary expression.
	/// </summary>
	public interface IBinaryExpression : IExpression, IHasIlOffset
	{
		/// <summary>
		/// Gets or sets the right operand.
		/// </summary>
		IExpression Right
		{
			// Right is declared before Left, so code relying on declaration order sees Right
			// first.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the left operand.
		/// </summary>
		IExpression Left
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the binary operator.
		/// </summary>
		BinaryOperator Operator
		{
			get;
			set;
		}
	}

	#endregion

	#region IBlockExpression

	/// <summary>
	/// Represents a block expression.
	/// </summary>
	public interface IBlockExpression : IExpression, IHasIlOffset
	{
		/// <summary>
		/// Gets a collection of expressions contained in the block.
		/// </summary>
		IExpressionCollection Expressions
		{
			get;
		}
	}

	#endregion

	#region IBlockStatement

	/// <summary>
	/// Represents a bloc statement.
	/// </summary>
	public interface IBlockStatement : IStatement, IHasIlOffset
	{
		/// <summary>
		/// Gets a collection of statements contained in the block.
		/// </summary>
		IStatementCollection Statements
		{
			get;
		}
	}

	#endregion

	#region ICanCastExpression

	/// <summary>
	/// Represents an expression that checks whether a conversion is possible.
	/// </summary>
	public interface ICanCastExpression : IExpression, IHasIlOffset
	{
		/// <summary>
		/// Gets or sets the type to which the expression is to convert.
		/// </summary>
		IType TargetType
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the expression for which to confirm conversion.
		/// </summary>
		IExpression Expression
		{
			get;
			set;
		}
	}

	#endregion

	#region ICastExpression

	/// <summary>
	/// Represents a cast expression.
	/// </summary>
	public interface ICastExpression : IExpression, IHasIlOffset
	{
		/// <summary>
		/// Gets or sets the type to which the expression is to convert.
		/// </summary>
		IType TargetType
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the expression to convert.
		/// </summary>
		IExpression Expression
		{
			get;
			set;
		}
	}

	#endregion

	#region ICatchClause

	/// <summary>
	/// Represents a catch clause of a try/catch statement.
	/// </summary>
	public interface ICatchClause
	{
		/// <summary>
		/// Gets or sets the variable used to store the exception raised.
		/// </summary>
		IVariableDeclaration Variable
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the condition of the catch clause.
		/// </summary>
		IExpression Condition
		{
			// Condition is used for filter clauses; a plain catch has none.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the body of the catch clause.
		/// </summary>
		IBlockStatement Body
		{
			get;
			set;
		}
	}

	#endregion

	#region ICatchClauseCollection

	/// <summary>
	/// Represents a collection of <see cref="ICatchClause"/> elements.
	/// </summary>
	public interface ICatchClauseCollection : System.Collections.ICollection
	{
		/// <summary>
		/// Removes all elements from the collection.
		/// </summary>
		void Clear();

		/// <summary>
		/// Adds an element to the end of the collection.
		/// </summary>
		/// <param name="value">The object to add to the collection.</param>
		void Add(ICatchClause value);

		/// <summary>
		/// Adds the elements of a collection to the end of the collection.
		/// </summary>
		/// <param name="value">The collection whose elements should be added to the the collection.</param>
		void AddRange(System.Collections.ICollection value);

		/// <summary>
		/// Removes the first occurrence of specific object from the collection.
		/// </summary>
		/// <param name="value">The object to remove from the collection.</param>
		void Remove(ICatchClause value);

		/// <summary>
		/// Inserts an element into the collection at the specified index.
		/// </summary>
		/// <param name="index">The index at which value is inserted.</param>
		/// <param name="value">The object to insert in the collection.</param>
		void Insert(int index, ICatchClause value);

		/// <summary>
		/// Removes the element at a specified index.
		/// </summary>
		/// <param name="index">The index of the element to remove.</param>
		void RemoveAt(int index);

		/// <summary>
		/// Determines whether an element is in the collection.
		/// </summary>
		/// <param name="value">The object to locate in the collection.</param>
		/// <returns>True if value is found in the collection; otherwise, False.</returns>
		new bool Contains(ICatchClause value);

		/// <summary>
		/// Searches for the specified object and returns the zero-based index of its first occurrence in the collection.
		/// </summary>
		/// <param name="value">The object to locate in the collection.</param>
		/// <returns>The zero-based index of the first occurrence of value in the collection (if found); otherwise, -1.</returns>
		int IndexOf(ICatchClause value);

		/// <summary>
		/// Gets or sets the object at the specified index within the collection.
		/// </summary>
		ICatchClause this[int index]
		{
			get;
			set;
		}
	}

	#endregion

	#region IComment

	/// <summary>
	/// Represents a comment.
	/// </summary>
	public interface IComment
	{
		/// <summary>
		/// Gets or sets the text of the comment.
		/// </summary>
		string Text
		{
			get;
			set;
		}
	}

	#endregion

	#region ICommentStatement

	/// <summary>
	/// Represents a comment statement.
	/// </summary>
	public interface ICommentStatement : IStatement, IHasIlOffset
	{
		/// <summary>
		/// Gets or sets the comment.
		/// </summary>
		IComment Comment
		{
			get;
			set;
		}
	}

	#endregion

	#region IConditionCase

	/// <summary>
	/// Represents a condition case of a switch statement.
	/// </summary>
	public interface IConditionCase : ISwitchCase
	{
		/// <summary>
		/// Gets or sets the condition.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Case")]
		IExpression Condition
		{
			get;
			set;
		}
	}

	#endregion

	#region IConditionExpression

	/// <summary>
	/// Represents a condition expression.
	/// </summary>
	public interface IConditionExpression : IExpression, IHasIlOffset
	{
		/// <summary>
		/// Gets or sets the condition value.
		/// </summary>
		IExpression Condition
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets Then expression.
		/// </summary>
		IExpression Then
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets Else expression.
		/// </summary>
		IExpression Else
		{
			get;
			set;
		}
	}

	#endregion

	#region IConditionStatement

	/// <summary>
	/// Represents a condition statement.
	/// </summary>
	public interface IConditionStatement : IStatement, IHasIlOffset
	{
		/// <summary>
		/// Gets or sets the condition value.
		/// </summary>
		IExpression Condition
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets Then section.
		/// </summary>
		IBlockStatement Then
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets Else section.
		/// </summary>
		IBlockStatement Else
		{
			get;
			set;
		}
	}

	#endregion

	#region IConstructorDeclaration

	/// <summary>
	/// Represents a constructor declaration.
	/// </summary>
	public interface IConstructorDeclaration : IMethodDeclaration
	{
		/// <summary>
		/// Gets or sets the constructor initializer.
		/// </summary>
		IMethodInvokeExpression Initializer
		{
			get;
			set;
		}
	}

	#endregion

	#region ICustomAttribute

	/// <summary>
	/// Represents a custom attribute.
	/// </summary>
	public interface ICustomAttribute
	{
		/// <summary>
		/// Gets or sets the constructor reference.
		/// </summary>
		IMethodReference Constructor
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the attribute arguments.
		/// </summary>
		IExpressionCollection Arguments
		{
			get;
		}
	}

	#endregion

	#region ICustomAttributeCollection

	/// <summary>
	/// Represents a collection of <see cref="ICustomAttribute"/> elements.
	/// </summary>
	public interface ICustomAttributeCollection : System.Collections.ICollection
	{
		/// <summary>
		/// Removes all elements from the collection.
		/// </summary>
		void Clear();

		/// <summary>
		/// Adds an element to the end of the collection.
		/// </summary>
		/// <param name="value">The object to add to the collection.</param>
		void Add(ICustomAttribute value);

		/// <summary>
		/// Adds the elements of a collection to the end of the collection.
		/// </summary>
		/// <param name="value">The collection whose elements should be added to the the collection.</param>
		void AddRange(System.Collections.ICollection value);

		/// <summary>
		/// Removes the first occurrence of specific object from the collection.
		/// </summary>
		/// <param name="value">The object to remove from the collection.</param>
		void Remove(ICustomAttribute value);

		/// <summary>
		/// Inserts an element into the collection at the specified index.
		/// </summary>
		/// <param name="index">The index at which value is inserted.</param>
		/// <param name="value">The object to insert in the collection.</param>
		void Insert(int index, ICustomAttribute value);

		/// <summary>
		/// Removes the element at a specified index.
		/// </summary>
		/// <param name="index">The index of the element to remove.</param>
		void RemoveAt(int index);

		/// <summary>
		/// Determines whether an element is in the collection.
		/// </summary>
		/// <param name="value">The object to locate in the collection.</param>
		/// <returns>True if value is found in the collection; otherwise, False.</returns>
		new bool Contains(ICustomAttribute value);

		/// <summary>
		/// Searches for the specified object and returns the zero-based index of its first occurrence in the collection.
		/// </summary>
		/// <param name="value">The object to locate in the collection.</param>
		/// <returns>The zero-based index of the first occurrence of value in the collection (if found); otherwise, -1.</returns>
		int IndexOf(ICustomAttribute value);

		/// <summary>
		/// Gets or sets the object at the specified index within the collection.
		/// </summary>
		ICustomAttribute this[int index]
		{
			get;
			set;
		}
	}

	#endregion

	#region ICustomAttributeProvider

	/// <summary>
	/// Represents a custom attribute provider.
	/// </summary>
	public interface ICustomAttributeProvider
	{
		/// <summary>
		/// Gets the collection of custom attributes.
		/// </summary>
		ICustomAttributeCollection Attributes
		{
			get;
		}
	}

	#endregion


	#endregion

	#endregion
}
#endregion
