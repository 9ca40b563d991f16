/*
 * Decodes a custom attribute's encoded value blob into constructor-argument expressions, and does
 * so lazily on the first read of Arguments. The blob arrives in one of two forms. It may be an
 * Int32 that the owning Module turns into a pooled ByteArrayReader, or a byte array holding the
 * values that follow an already-known set of leading arguments. Arguments reads fixed values per
 * constructor parameter type through ReadValue, then named field or property values through
 * ReadMemberInitializer. It caches the combined array and clears data so later reads skip
 * decoding. ReadValue handles primitives by type name, enums through GetKnownEnumerationType or
 * the enum's own declaration, and arrays by recursion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using App.Resources;
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;
namespace Reflector.CodeModel.Assembly
{
	internal class CustomAttribute : ICustomAttribute
	{
		/// <summary>
		/// Supplies pooled readers, type-signature parsing and core type references. It is null
		/// only for the ready-made constructor, which also leaves data null, so decoding never
		/// needs it there.
		/// </summary>
		private Module module;
		private IMethodReference constructor;
		/// <summary>
		/// Fixed arguments first, then named ones. It is null until decoded or when none were
		/// given, and Arguments then returns an empty collection.
		/// </summary>
		private IExpression[] arguments;

		// Either byte[] or Int32.
		private object data;

		/// <summary>
		/// Lazy form: data holds an Int32 that Module.AllocateByteArrayReader turns into a reader
		/// over the blob, and nothing is decoded until Arguments is read. A null constructor throws
		/// NullReferenceException here and in the other two constructors.
		/// </summary>
		public CustomAttribute(Module module, IMethodReference constructor, int data)
		{
			if (constructor == null)
				throw new NullReferenceException();

			this.module = module;
			this.constructor = constructor;
			this.data = data;
			this.arguments = null;
		}

		/// <summary>
		/// Ready-made form: with data null, Arguments just wraps the given array.
		/// </summary>
		public CustomAttribute(IMethodReference constructor, IExpression[] arguments)
		{
			if (constructor == null)
				throw new NullReferenceException();

			this.module = null;
			this.constructor = constructor;
			this.data = null;
			this.arguments = arguments;
		}

		/// <summary>
		/// Mixed form: arguments are the leading constructor arguments already known, and data
		/// holds the encoded rest, which is decoded on first access without a prolog check.
		/// </summary>
		public CustomAttribute(Module module, IMethodReference constructor, IExpression[] arguments, byte[] data)
		{
			if (constructor == null)
				throw new NullReferenceException();

			this.module = module;
			this.constructor = constructor;
			this.data = data;
			this.arguments = arguments;
		}

		public IMethodReference Constructor
		{
			get { return constructor; }
			// The constructor can only be supplied when the instance is built.
			set { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Each read builds a new collection over the cached array, so editing the result does not
		/// touch the cache.
		/// </summary>
		public IExpressionCollection Arguments
		{
			get
			{
				if (data != null)
				{
					if (data is Int32)
					{
						int rawDataEndOffset = (int)data;
						// The reader comes from the module's pool and is handed back through
						// FreeByteArrayReader once decoding ends.
						ByteArrayReader reader = module.AllocateByteArrayReader(rawDataEndOffset);
						// This is an absolute end, because Position may start inside a larger
						// buffer. With Position 100 and Length 10, the later test reads named
						// arguments only while Position is below 109.
						int endOfFixedParameters = reader.Position + reader.Length;

						IExpression[] normalArguments = null;
						IExpression[] namedArguments = null;

						try
						{
							// A blob shorter than two bytes has no prolog and yields no arguments
							// at all.
							if (reader.Length >= 2)
							{
								// The first two bytes must be the prolog value 1. Anything else
								// throws InvalidOperationException, which the catch below does not
								// handle.
								if (reader.ReadUInt16() != 1)
									throw new InvalidOperationException();

								IParameterDeclarationCollection parameters = constructor.Parameters;
								if (parameters.Count > 0)
								{
									// One fixed value per constructor parameter, decoded in order,
									// with each parameter's type deciding how many bytes are
									// consumed.
									normalArguments = new IExpression[parameters.Count];
									for (int i = 0; i < normalArguments.Length; i++)
									{
										normalArguments[i] = ReadValue(reader, parameters[i].ParameterType);
									}
								}

								// At least two bytes must remain for the named-argument count,
								// which is a UInt16 here. The byte-array path below reads a
								// compressed integer instead.
								if (reader.Position + 1 < endOfFixedParameters)
								{
									namedArguments = new IExpression[reader.ReadUInt16()];
									for (int i = 0; i < namedArguments.Length; i++)
									{
										namedArguments[i] = ReadMemberInitializer(reader);
									}
								}
							}
						}
						catch (IndexOutOfRangeException)
						{
							// Running off the end of the blob, or an array length below -1, lands
							// here. All decoded values are dropped and one snippet expression
							// becomes the only argument.
							ISnippetExpression snippet = new SnippetExpression();
							snippet.Value = StringTable2.ReadTextAt15332Len2();
							normalArguments = new IExpression[] { snippet };
							namedArguments = null;
						}

						int normalArgumentLength = (normalArguments == null) ? 0 : normalArguments.Length;
						int namedArgumentLength = (namedArguments == null) ? 0 : namedArguments.Length;
						// Fixed arguments come first and named ones follow. For example, 2 fixed
						// and 1 named give a 3-element array with the named one at index 2.
						arguments = new IExpression[normalArgumentLength + namedArgumentLength];
						if (normalArguments != null)
							normalArguments.CopyTo(arguments, 0);
						if (namedArguments != null)
							namedArguments.CopyTo(arguments, normalArgumentLength);

						module.FreeByteArrayReader(reader);
						// Clearing data makes the decode happen once, and it also keeps the
						// byte-array branch below from running for this instance.
						this.data = null;
					}

					if (data is Byte[])
					{
						byte[] rawData = (byte[])this.data;
						ByteArrayReader reader = new ByteArrayReader(rawData);
						IParameterDeclarationCollection parameters = constructor.Parameters;

						IExpression[] normalArguments = new IExpression[parameters.Count];
						// The known leading arguments fill the first slots, and only the slots
						// after them are decoded. For example, 3 parameters with 1 given argument
						// read parameters 1 and 2 from the bytes.
						this.arguments.CopyTo(normalArguments, 0);

						IExpression[] namedArguments = null;
						try
						{
							for (int index = this.arguments.Length; index < normalArguments.Length; index++)
							{
								normalArguments[index] = ReadValue(reader, parameters[index].ParameterType);
							}

							// Named arguments are read only if at least two bytes remain, and
							// their count is a compressed integer here.
							if (reader.Position + 1 < reader.Length)
							{
								int namedArgumentCount = reader.ReadCompressedInt32();
								List<IExpression> namedArgumentList = new List<IExpression>();
								for (int index = 0; index < namedArgumentCount; index++)
								{
									namedArgumentList.Add(ReadMemberInitializer(reader));
								}
								namedArguments = namedArgumentList.ToArray();
							}
						}
						catch (IndexOutOfRangeException)
						{
							ISnippetExpression snippet = new SnippetExpression();
							snippet.Value = StringTable2.ReadTextAt15332Len2();
							normalArguments = new IExpression[] { snippet };
							namedArguments = null;
						}

						int normalArgumentLength = (normalArguments == null) ? 0 : normalArguments.Length;
						int namedArgumentLength = (namedArguments == null) ? 0 : namedArguments.Length;
						arguments = new IExpression[normalArgumentLength + namedArgumentLength];
						if (normalArguments != null)
							normalArguments.CopyTo(arguments, 0);
						if (namedArguments != null)
							namedArguments.CopyTo(arguments, normalArgumentLength);

						this.data = null;
					}
				}

				IExpressionCollection values = new ExpressionCollection();
				if (this.arguments != null)
					values.AddRange(this.arguments);
				return values;
			}
		}
		/// <summary>
		/// Reads one named argument: a kind byte, the value's type signature, then for 0x53 (field)
		/// or 0x54 (property) a length-prefixed name and the value. The member is attached to the
		/// attribute's own declaring type. Any other kind byte skips the name and returns the bare
		/// value.
		/// </summary>
		private IExpression ReadMemberInitializer(ByteArrayReader reader)
		{
			byte elementType = reader.ReadByte();
			IType type = module.ReadTypeSignature(reader, null, null);
			if (elementType == 0x53)
			{
				IFieldReference field = new FieldReference();
				field.DeclaringType = this.Constructor.DeclaringType;
				field.FieldType = type;
				field.Name = reader.ReadString(reader.ReadCompressedInt32());

				IMemberInitializerExpression expression = new MemberInitializerExpression();
				expression.Member = field;
				expression.Value = ReadValue(reader, type);
				return expression;
			}
			else if (elementType == 0x54)
			{
				IPropertyReference property = new PropertyReference();
				property.DeclaringType = this.Constructor.DeclaringType;
				property.PropertyType = type;
				property.Name = reader.ReadString(reader.ReadCompressedInt32());

				IMemberInitializerExpression expression = new MemberInitializerExpression();
				expression.Member = property;
				expression.Value = ReadValue(reader, type);
				// Only property initializers get IlOffset -2; field initializers keep their
				// default.
				expression.IlOffset = -2;
				return expression;
			}

			return ReadValue(reader, type);
		}

		/// <summary>
		/// Strips modifiers, then decodes by shape. Named types are read as primitives or enums,
		/// and arrays as a signed 32-bit length followed by that many elements. Any other type
		/// throws NotSupportedException, which Arguments does not catch.
		/// </summary>
		private IExpression ReadValue(ByteArrayReader reader, IType type)
		{
			ITypeReference typeReference = GetInnerType(type) as ITypeReference;
			if (typeReference != null)
			{
				// Enumeration or one of boolean, char, int8, uint8, int16, uint16, int32, uint32, int64, uint64, float32, float64, string
				IExpression literalExpression = ReadValue(reader, typeReference.Namespace, typeReference.Name);
				if (literalExpression != null)
					return literalExpression;

				// When the name matches no primitive, the type is treated as an enum. A known-name
				// table gives its underlying type without loading anything; otherwise the enum's
				// declaration is resolved.
				ElementType enumerationType = GetKnownEnumerationType(typeReference);
				if (enumerationType == ElementType.Enumeration)
				{
					IType underlyingType = GetUnderlyingFieldType(typeReference);
					if (underlyingType != null)
						return ReadValue(reader, underlyingType);
					else
						enumerationType = ElementType.Int32;
				}
				return ReadEnumerationValue(reader, enumerationType);
			}

			IArrayType arrayType = type as IArrayType;
			if (arrayType != null)
			{
				int arrayLength = reader.ReadInt32();
				// -1 encodes a null array. Lower values are raised as IndexOutOfRangeException, so
				// Arguments falls back to its snippet.
				if (arrayLength < -1)
					throw new IndexOutOfRangeException();

				IArrayCreateExpression arrayExpression = new ArrayCreateExpression();
				arrayExpression.Type = arrayType.ElementType;
				arrayExpression.Initializer = new BlockExpression();
				// For -1 the result has no dimension and an empty initializer. Otherwise length 3,
				// for example, gives one dimension literal 3 and three element values.
				if (arrayLength != -1)
				{
					arrayExpression.Dimensions.Add(ReadLiteralExpression(arrayLength));

					List<IExpression> initializerValues = new List<IExpression>();
					for (int index = 0; index < arrayLength; index++)
					{
						initializerValues.Add(ReadValue(reader, arrayType.ElementType));
					}
					arrayExpression.Initializer.Expressions.AddRange(initializerValues.ToArray());
				}
				return arrayExpression;
			}

			throw new NotSupportedException();
		}

		/// <summary>
		/// Matches types of one namespace by name and reads the matching value. It returns null for
		/// any other type so the caller moves on to enum handling.
		/// </summary>
		private IExpression ReadValue(ByteArrayReader reader, string namespaceName, string name)
		{
			if (namespaceName == StringTable2.TextAt448Len12())
			{
				if (name == StringTable2.ReadFragment22370Len12())
				{
					// A compressed length below zero stands for a null value, giving a null
					// literal without reading a string.
					int length = reader.ReadCompressedInt32();
					return (length < 0) ? ReadLiteralExpression(null) : ReadLiteralExpression(reader.ReadString(length));
				}
				if (name == StringTable2.ReadFragment115686Len14())
					return ReadLiteralExpression(reader.ReadBoolean());
				if (name == StringTable2.ReadFragment60404Len8())
					return ReadLiteralExpression(reader.ReadChar());
				if (name == StringTable2.ReadFragment93486Len8())
					return ReadLiteralExpression(reader.ReadByte());
				if (name == StringTable2.ReadFragment196868Len10())
					return ReadLiteralExpression(reader.ReadSByte());
				if (name == StringTable2.ReadFragment69712Len10())
					return ReadLiteralExpression(reader.ReadInt16());
				if (name == StringTable2.ReadFragment126238Len12())
					return ReadLiteralExpression(reader.ReadUInt16());
				if (name == StringTable2.ReadFragment90410Len10())
					return ReadLiteralExpression(reader.ReadInt32());
				if (name == StringTable2.ReadFragment176982Len12())
					return ReadLiteralExpression(reader.ReadUInt32());
				if (name == StringTable2.ReadFragment30592Len10())
					return ReadLiteralExpression(reader.ReadInt64());
				if (name == StringTable2.ReadFragment176354Len12())
					return ReadLiteralExpression(reader.ReadUInt64());
				if (name == StringTable2.ReadFragment63132Len12())
					return ReadLiteralExpression(reader.ReadSingle());
				if (name == StringTable2.ReadFragment92012Len12())
					return ReadLiteralExpression(reader.ReadDouble());
				if (name == StringTable2.ReadSegment10284x8())
				{
					// This kind stores a type by its fully qualified name. A name that yields no
					// type becomes a null literal cast to the core Type reference; otherwise it
					// becomes a typeof expression.
					IType type = module.ReadTypeFullyQualifiedName(reader);
					if (type == null)
					{
						ICastExpression castExpression = new CastExpression();
						castExpression.TargetType = module.GetCoreTypeReference(StringTable2.TextAt448Len12(), "Type");
						castExpression.Expression = ReadLiteralExpression(null);
						return castExpression;
					}
					else
					{
						ITypeOfExpression typeOfExpression = new TypeOfExpression();
						typeOfExpression.Type = type;
						return typeOfExpression;
					}
				}
				// This kind carries its own type signature ahead of the value, so the value is
				// read by recursing with the type just parsed.
				if (name == StringTable2.ReadFragment30712Len12())
					return ReadValue(reader, module.ReadTypeSignature(reader, null, null));
			}
			return null;
		}

		/// <summary>
		/// Reads an integer of the given element type and wraps it in a literal. ReadValue maps
		/// unresolvable enums to Int32 before calling, and any element type without a case throws
		/// NotSupportedException with a formatted message.
		/// </summary>
		private IExpression ReadEnumerationValue(ByteArrayReader reader, ElementType elementType)
		{
			switch (elementType)
			{
				case ElementType.SByte:
					return ReadLiteralExpression(reader.ReadSByte());
				case ElementType.Byte:
					return ReadLiteralExpression(reader.ReadByte());
				case ElementType.Int16:
					return ReadLiteralExpression(reader.ReadInt16());
				case ElementType.UInt16:
					return ReadLiteralExpression(reader.ReadUInt16());
				default:
					// Placing default among the cases has no effect in a C# switch; it applies
					// only to element types with no case.
					throw new NotSupportedException(string.Format(CultureInfo.CurrentCulture, StringTable2.Text206266Len78(), elementType.ToString()));
				case ElementType.Int32:
					return ReadLiteralExpression(reader.ReadInt32());
				case ElementType.UInt32:
					return ReadLiteralExpression(reader.ReadUInt32());
				case ElementType.Int64:
					return ReadLiteralExpression(reader.ReadInt64());
				case ElementType.UInt64:
					return ReadLiteralExpression(reader.ReadUInt64());
			}
		}

		/// <summary>
		/// Every decoded value gets IlOffset -2, the same value given to property initializers.
		/// </summary>
		private static ILiteralExpression ReadLiteralExpression(object value)
		{
			ILiteralExpression expression = new LiteralExpression();
			expression.Value = value;
			expression.IlOffset = -2;
			return expression;
		}
		/// <summary>
		/// Maps a type reference to a known enum's integer element type purely by owner name and
		/// full name, so nothing needs resolving. Types from the first owner group, and from each
		/// assembly checked below, default to Int32 when no listed name matches. A type whose owner
		/// is another type is looked up through that owner. Anything else returns Enumeration,
		/// which tells ReadValue to resolve the declaration.
		/// </summary>
		internal static ElementType GetKnownEnumerationType(ITypeReference typeReference)
		{
			IAssemblyReference assemblyReference = typeReference.Owner as IAssemblyReference;
			IModuleReference moduleReference = typeReference.Owner as IModuleReference;
			string fullName = typeReference.Namespace + "." + typeReference.Name;
			if ((assemblyReference != null && (assemblyReference.Name == StringTable2.ReadFragment28214Len16() || assemblyReference.Name == StringTable2.DecodeAt44100Len16())) ||
				(moduleReference != null && moduleReference.Name == StringTable2.ReadFragment205460Len56()))
			{
				if (IsOneOf(fullName,
					StringTable2.Text204248Len76(),
					StringTable2.Text203408Len64(),
					StringTable2.Text202342Len80(),
					StringTable2.Text59546Len74(),
					StringTable2.Text130168Len76(),
					StringTable2.Text199572Len62()))
					return ElementType.Byte;

				if (fullName == StringTable2.Text198956Len62())
					return ElementType.UInt16;

				if (IsOneOf(fullName,
					StringTable2.Text127862Len80(),
					StringTable2.Text196104Len76(),
					StringTable2.Text195438Len80(),
					StringTable2.Text194734Len80(),
					StringTable2.Text193734Len78(),
					StringTable2.Text192954Len78(),
					StringTable2.Text191278Len98(),
					StringTable2.Text190234Len94(),
					StringTable2.Text189320Len98(),
					StringTable2.Text115382Len98(),
					StringTable2.Text186904Len96(),
					StringTable2.Text185854Len96()))
					return ElementType.Int16;

				if (fullName == StringTable2.Text184834Len90())
					return ElementType.Int64;

				return ElementType.Int32;
			}
			else if (assemblyReference != null)
			{
				string assemblyName = assemblyReference.Name;

				if (assemblyName == StringTable2.TextAt448Len12())
				{
					if (IsOneOf(fullName,
						StringTable2.Text172786Len48(),
						StringTable2.Text171954Len48(),
						StringTable2.Text171430Len52(),
						StringTable2.Text170620Len52()))
						return ElementType.Byte;

					if (fullName == StringTable2.Text169628Len68())
						return ElementType.UInt16;

					if (fullName == StringTable2.Text168578Len64())
						return ElementType.Int64;

					if (fullName == StringTable2.Text167546Len54())
						return ElementType.UInt32;

					return ElementType.Int32;
				}

				if (assemblyName == StringTable2.DecodeAt75070Len22())
				{
					if (fullName == StringTable2.Text166804Len114() || fullName == StringTable2.Text165694Len130())
						return ElementType.Byte;

					return ElementType.Int32;
				}

				if (assemblyName == StringTable2.Text163442Len40())
				{
					if (fullName == StringTable2.Text163442Len84())
						return ElementType.UInt32;

					return ElementType.Int32;
				}

				if (assemblyName == StringTable2.Text181578Len60())
				{
					if (fullName == StringTable2.Text162150Len106())
						return ElementType.Int16;

					return ElementType.Int32;
				}

				if (assemblyName == StringTable2.Text88368Len56())
				{
					if (fullName == StringTable2.Text160744Len86() || fullName == StringTable2.Text88368Len106())
						return ElementType.Byte;

					return ElementType.Int32;
				}

				if (assemblyName == StringTable2.Text128188Len20())
				{
					if (fullName == StringTable2.Text158142Len56() || fullName == StringTable2.Text156918Len60())
						return ElementType.UInt32;

					return ElementType.Int32;
				}

				// These assemblies have only Int32-backed known enums, so a match returns Int32
				// for any type name.
				if (IsOneOf(assemblyName,
					StringTable2.Text65534Len40(),
					StringTable2.Text142808Len22(),
					StringTable2.Text107764Len26(),
					StringTable2.Text140538Len28(),
					StringTable2.Text179044Len50(),
					StringTable2.Text178464Len30(),
					StringTable2.Text178138Len46(),
					StringTable2.Text177608Len42(),
					StringTable2.Text176864Len38(),
					StringTable2.Text29016Len20(),
					StringTable2.ReadSegment29016x58(),
					StringTable2.Text117020Len38(),
					StringTable2.Text129240Len40(),
					StringTable2.Text174898Len50(),
					StringTable2.Text174452Len50(),
					StringTable2.Text102576Len40(),
					StringTable2.Text102142Len34()))
					return ElementType.Int32;
			}

			// A nested type's owner is its declaring type, so recursion applies the checks of the
			// outermost owner.
			ITypeReference declaringTypeReference = typeReference.Owner as ITypeReference;
			if (declaringTypeReference != null)
				return GetKnownEnumerationType(declaringTypeReference);
			return ElementType.Enumeration;
		}
		/// <summary>
		/// Plain ordinal equality against each candidate, returning false when no candidates are
		/// given.
		/// </summary>
		private static bool IsOneOf(string value, params string[] candidates)
		{
			for (int index = 0; index < candidates.Length; index++)
			{
				if (value == candidates[index])
					return true;
			}

			return false;
		}
		/// <summary>
		/// Unwraps modifiers recursively. For example, a required modifier around an optional one
		/// around Int32 yields Int32.
		/// </summary>
		private static IType GetInnerType(IType value)
		{
			IRequiredModifier modifier = value as IRequiredModifier;
			if (modifier != null)
				return GetInnerType(modifier.ElementType);

			IOptionalModifier optionalModifier = value as IOptionalModifier;
			if (optionalModifier != null)
				return GetInnerType(optionalModifier.ElementType);

			return value;
		}
		/// <summary>
		/// Returns the type of the first field that is both special-name and runtime-special-name
		/// and not typed as the enum itself, which is where a CLI enum keeps its value. It returns
		/// null when the reference can't be resolved, doesn't derive from System.Enum, or has no
		/// such field.
		/// </summary>
		private static IType GetUnderlyingFieldType(IType value)
		{
			ITypeReference typeReference = value as ITypeReference;
			if (typeReference != null)
			{
				ITypeDeclaration typeDeclaration = typeReference.Resolve();
				if (typeDeclaration != null)
				{
					ITypeReference baseTypeReference = typeDeclaration.BaseType;
					if (baseTypeReference.Namespace == "System" &&
						baseTypeReference.Name == "Enum")
					{
						IFieldDeclarationCollection fields = typeDeclaration.Fields;
						for (int index = 0; index < fields.Count; index++)
						{
							if (fields[index].SpecialName &&
								fields[index].RuntimeSpecialName &&
								!fields[index].FieldType.Equals(typeDeclaration))
							{
								return fields[index].FieldType;
							}
						}
					}
				}
			}

			return null;
		}
		/// <summary>
		/// Shows only the bracketed declaring type, so printing never triggers argument decoding.
		/// </summary>
		public override string ToString()
		{
			return "[" + Constructor.DeclaringType.ToString() + "]";
		}
	}
}
