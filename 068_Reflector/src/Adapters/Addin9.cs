/*
 * Converts code-model types into ITypeReference2 signature objects and defines the primitive-type
 * node that those conversions can produce. TypeConverter.ConvertType dispatches on the concrete
 * kind of the incoming type, unwrapping modifiers and passing named types to ConvertTypeReference.
 * ConvertTypeReference first tries a name table for one fixed namespace and otherwise builds a
 * reference adapter. Array, pointer and generic-instance adapters call back into ConvertType for
 * their element or argument types, so nested types are converted recursively. PrimitiveType maps
 * each PrimitiveKind back to the same name and namespace strings that the lookup table uses.
 */
using System;
using System.Collections.Generic;
using Reflector;
using Reflector.CodeModel;
using Contracts;
using Signatures2;
using App.Resources;

namespace Adapters
{
	internal static class TypeConverter
	{
		/// <summary>
		/// Maps a type name to a case number for the switch in ConvertTypeReference. It stays null
		/// until the first reference in the matching namespace is converted, and is then built once
		/// and reused.
		/// </summary>
		static Dictionary<string, int> primitiveTypeIndices;

		/// <summary>
		/// Tests the input against each supported code-model kind in turn and returns the first
		/// match. Anything unmatched ends in an InvalidOperationException, so supporting a new type
		/// kind means adding a branch here.
		/// </summary>
		public static ITypeReference2 ConvertType(IType type)
		{
			if (type is ITypeReference typeReference)
			{
				return ConvertTypeReference(typeReference);
			}
			if (type is IArrayType arrayType)
			{
				return new ArrayTypeAdapter(arrayType);
			}
			if (type is IPointerType pointerType)
			{
				return new PointerTypeAdapter(pointerType);
			}
			// Managed references share PointerTypeAdapter with pointers; that adapter tells them
			// apart through GetKind.
			if (type is IReferenceType referenceType)
			{
				return new PointerTypeAdapter(referenceType);
			}
			if (type is IGenericArgument genericArgument)
			{
				// The owner decides the shape: a parameter declared on a type becomes Vector and
				// one declared on a method becomes Multidimensional, and both keep the argument's
				// Position. Any other owner throws.
				if (genericArgument.Owner is ITypeDeclaration)
				{
					return new GenericParameterType(ArrayShape.Vector, genericArgument.Position);
				}
				if (genericArgument.Owner is IMethodDeclaration)
				{
					return new GenericParameterType(ArrayShape.Multidimensional, genericArgument.Position);
				}
				throw new InvalidOperationException((string)StringTable2.ReadSegment199018x64());
			}
			else
			{
				// Optional and required modifiers are dropped by converting the wrapped element
				// type recursively, so a modified int converts to the same result as a plain int.
				if (type is IOptionalModifier)
				{
					IOptionalModifier optionalModifier = (IOptionalModifier)type;
					return ConvertType(optionalModifier.ElementType);
				}
				if (type is IRequiredModifier)
				{
					IRequiredModifier requiredModifier = (IRequiredModifier)type;
					return ConvertType(requiredModifier.ElementType);
				}
				if (type is IFunctionPointer functionPointer)
				{
					return new FunctionPointerType(functionPointer);
				}
				throw new InvalidOperationException((string)StringTable2.ReadSegment196904x46());
			}
		}

		/// <summary>
		/// Resolves named types in three steps: a primitive lookup when the namespace equals the
		/// fixed string, a token check that rejects -1, and then a generic-instance or plain
		/// reference adapter, depending on whether any generic arguments are present.
		/// </summary>
		private static ITypeReference2 ConvertTypeReference(ITypeReference typeReference)
		{
			if (typeReference.Namespace == (string)StringTable2.TextAt448Len12())
			{
				string fullName;
				if ((fullName = typeReference.Name) != null)
				{
					// Holds twenty entries, matching the initial capacity; the numbers 0 to 19 are
					// the switch cases below.
					if (primitiveTypeIndices == null)
					{
						primitiveTypeIndices = new Dictionary<string, int>(20)
						{
							{
								(string)StringTable2.ReadFragment115686Len14(),
								0
							},
							{
								(string)StringTable2.ReadFragment60404Len8(),
								1
							},
							{
								(string)StringTable2.ReadFragment92012Len12(),
								2
							},
							{
								(string)StringTable2.ReadFragment63132Len12(),
								3
							},
							{
								(string)StringTable2.ReadFragment69712Len10(),
								4
							},
							{
								(string)StringTable2.ReadFragment90410Len10(),
								5
							},
							{
								(string)StringTable2.ReadFragment30592Len10(),
								6
							},
							{
								(string)StringTable2.TextAt196480Len8(),
								7
							},
							{
								(string)StringTable2.ReadFragment196868Len10(),
								8
							},
							{
								(string)StringTable2.TextAt80446Len12(),
								9
							},
							{
								(string)StringTable2.ReadFragment30712Len12(),
								10
							},
							{
								(string)StringTable2.ReadFragment22370Len12(),
								11
							},
							{
								(string)StringTable2.TextAt78446Len28(),
								12
							},
							{
								(string)StringTable2.ReadFragment126238Len12(),
								13
							},
							{
								(string)StringTable2.ReadFragment176982Len12(),
								14
							},
							{
								(string)StringTable2.ReadFragment176354Len12(),
								15
							},
							{
								(string)StringTable2.TextAt196478Len10(),
								16
							},
							{
								(string)StringTable2.ReadFragment93486Len8(),
								17
							},
							{
								(string)StringTable2.ReadSegment80444x14(),
								18
							},
							{
								(string)StringTable2.TextAt77900Len8(),
								19
							}
						};
					}
					// A name missing from the table falls through to the token check instead of
					// failing, so a non-primitive type in the same namespace is still adapted as
					// an ordinary reference.
					if (primitiveTypeIndices.TryGetValue(fullName, out var num))
					{
						switch (num)
						{
							case 0:
								return new PrimitiveType(PrimitiveKind.SByte);
							case 1:
								return new PrimitiveType(PrimitiveKind.Int16);
							case 2:
								return new PrimitiveType(PrimitiveKind.Int32);
							case 3:
								return new PrimitiveType(PrimitiveKind.Int64);
							case 4:
								return new PrimitiveType(PrimitiveKind.UInt64);
							case 5:
								return new PrimitiveType(PrimitiveKind.Byte);
							case 6:
								return new PrimitiveType(PrimitiveKind.Single);
							// Two different table names both produce String, and cases 16 and 17
							// likewise both produce TypedReference. PrimitiveType.Name returns
							// only the strings for 7 and 16.
							case 7:
							case 8:
								return new PrimitiveType(PrimitiveKind.String);
							case 9:
								return new PrimitiveType(PrimitiveKind.Void);
							case 10:
								return new PrimitiveType(PrimitiveKind.UInt32);
							case 11:
								return new PrimitiveType(PrimitiveKind.Boolean);
							case 12:
								return new PrimitiveType(PrimitiveKind.Double);
							case 13:
								return new PrimitiveType(PrimitiveKind.UIntPtr);
							case 14:
								return new PrimitiveType(PrimitiveKind.IntPtr);
							case 15:
								return new PrimitiveType(PrimitiveKind.UInt16);
							case 16:
							case 17:
								return new PrimitiveType(PrimitiveKind.TypedReference);
							case 18:
								return new PrimitiveType(PrimitiveKind.Decimal);
							case 19:
								return new PrimitiveType(PrimitiveKind.Object);
						}
					}
				}
			}
			// Every non-primitive reference reaches this check, and a token of -1 is rejected
			// before any adapter is created.
			if (typeReference.Token == -1)
			{
				throw new InvalidOperationException((string)StringTable2.ReadSegment196318x106());
			}
			// For example, a reference with two generic arguments becomes a GenericInstanceType,
			// and one with none becomes a plain TypeReferenceAdapter.
			if (typeReference.GenericArguments.Count > 0)
			{
				return new GenericInstanceType(typeReference);
			}
			return new TypeReferenceAdapter(typeReference);
		}
	}
}

namespace Signatures2
{
	sealed class PrimitiveType : IPrimitiveTypeReference, ITypeReference2
	{
		readonly PrimitiveKind kind;

		public PrimitiveType(PrimitiveKind kind) =>
			this.kind = kind;

		public ElementKind ElementType => ElementKind.Void;

		/// <summary>
		/// Inverts TypeConverter's lookup table: each kind returns the string that maps to it, so a
		/// reference with this Name and Namespace converts back to the same kind. Any kind not
		/// listed throws InvalidOperationException.
		/// </summary>
		public string Name
		{
			get
			{
				switch (this.Type)
				{
					case PrimitiveKind.Object:
						return (string)StringTable2.TextAt77900Len8();
					case PrimitiveKind.SByte:
						return (string)StringTable2.ReadFragment115686Len14();
					case PrimitiveKind.Int16:
						return (string)StringTable2.ReadFragment60404Len8();
					case PrimitiveKind.String:
						return (string)StringTable2.TextAt196480Len8();
					case PrimitiveKind.TypedReference:
						return (string)StringTable2.TextAt196478Len10();

					case PrimitiveKind.UInt64:
						return (string)StringTable2.ReadFragment69712Len10();
					case PrimitiveKind.UIntPtr:
						return (string)StringTable2.ReadFragment126238Len12();
					case PrimitiveKind.Byte:
						return (string)StringTable2.ReadFragment90410Len10();
					case PrimitiveKind.IntPtr:
						return (string)StringTable2.ReadFragment176982Len12();
					case PrimitiveKind.Single:
						return (string)StringTable2.ReadFragment30592Len10();
					case PrimitiveKind.UInt16:
						return (string)StringTable2.ReadFragment176354Len12();
					case PrimitiveKind.Int64:
						return (string)StringTable2.ReadFragment63132Len12();
					case PrimitiveKind.Int32:
						return (string)StringTable2.ReadFragment92012Len12();
					case PrimitiveKind.Boolean:
						return (string)StringTable2.ReadFragment22370Len12();
					case PrimitiveKind.Void:
						return (string)StringTable2.TextAt80446Len12();
					case PrimitiveKind.Decimal:
						return (string)StringTable2.ReadSegment80444x14();
					case PrimitiveKind.Double:
						return (string)StringTable2.TextAt78446Len28();
					default:
						throw new InvalidOperationException((string)StringTable2.ReadSegment195328x42());
					case PrimitiveKind.UInt32:
						return (string)StringTable2.ReadFragment30712Len12();
				}
			}
		}

		/// <summary>
		/// This is the same namespace string that ConvertTypeReference compares against, which
		/// keeps the round trip through the lookup table intact.
		/// </summary>
		public string Namespace => (string)StringTable2.TextAt448Len12();

		public PrimitiveKind Type => this.kind;
	}
}
