/*
 * Turns type references into compact signature byte sequences. EncodeTypeSignature picks an
 * encoder by ElementType, and the array, generic-instance and wrapped-type encoders call it again
 * for their element, target and argument types, so nested types become nested iterators. All
 * numbers and tokens go through EncodeCompressedUInt. Apart from EncodeTypeSignature and
 * EncodeTypeDefOrRef, every encoder is an iterator, so its null check and other throws happen only
 * when the result is enumerated, not when it is called.
 */
using System;
using System.Collections.Generic;
using App.Resources;
using Contracts;

namespace Signatures
{
	internal static class SignatureEncoder
	{
		/// <summary>
		/// Keeps the low 24 bits of a token, the row number; token 0x01000005 gives 5.
		/// </summary>
		private static uint GetRowIndex(int token)
		{
			return (uint)(token & 16777215);
		}

		/// <summary>
		/// Keeps only the top byte of a token, which names the table; token 0x01000005 gives
		/// 0x01000000.
		/// </summary>
		private static uint GetTableMask(int token)
		{
			return (uint)(token & -16777216);
		}

		/// <summary>
		/// Emits 1, 2 or 4 big-endian bytes, with leading bits 0, 10 or 110 giving the length; 300
		/// gives 129 ((300&gt;&gt;8)|128) then 44 (300&amp;255), and 127 stays one byte.
		/// </summary>
		internal static IEnumerable<byte> EncodeCompressedUInt(uint value)
		{
			if (value <= 127u)
			{
				yield return (byte)value;
			}
			else if (value <= 16383u)
			{
				yield return (byte)((value >> 8) | 128u);
				yield return (byte)(value & 255u);
			}
			else if (value <= 536870911u)
			{
				yield return (byte)((value >> 24) | 192u);
				yield return (byte)(value >> 16 & 255u);
				yield return (byte)(value >> 8 & 255u);
				yield return (byte)(value & 255u);
			}
			else
			{
				// Values above the limit cannot be compressed; a negative int cast to uint
				// by a caller lands here too and throws rather than wrapping.
				throw new InvalidOperationException(StringTable2.TextAt192752Len88());
			}
		}

		/// <summary>
		/// Not an iterator, so the row check throws at once; the rest is deferred to
		/// EncodeCompressedUInt.
		/// </summary>
		internal static IEnumerable<byte> EncodeTypeDefOrRef(int token)
		{
			uint rowIndex = SignatureEncoder.GetRowIndex(token);
			uint tableMask = SignatureEncoder.GetTableMask(token);
			bool flag = rowIndex > 67108863u;
			if (flag)
			{
				throw new InvalidOperationException(string.Format(StringTable2.TextAt194814Len98(), token));
			}
			// Frees the low two bits for a table tag: 1, 2 or 3 for the three masks tested below,
			// and 0 for any other table. Token 0x01000005 becomes (5<<2)|1 = 21, one byte.
			rowIndex <<= 2;
			bool flag2 = tableMask == 16777216u;
			if (flag2)
			{
				rowIndex |= 1u;
			}
			else
			{
				bool flag3 = tableMask == 452984832u;
				if (flag3)
				{
					rowIndex |= 2u;
				}
				else
				{
					bool flag4 = tableMask == 1912602624u;
					if (flag4)
					{
						rowIndex |= 3u;
					}
				}
			}
			return SignatureEncoder.EncodeCompressedUInt(rowIndex);
		}

		/// <summary>
		/// Because this method returns another method's iterator rather than yielding, a null type
		/// throws here at call time.
		/// </summary>
		internal static IEnumerable<byte> EncodeTypeSignature(this ITypeReference2 type)
		{
			bool flag = type == null;
			if (flag)
			{
				throw new ArgumentNullException(StringTable2.TextAt4170Len8());
			}
			// Each ElementKind is tied to one interface cast; a type whose runtime class lacks
			// that interface fails with InvalidCastException, and any unlisted kind reaches the
			// throw below.
			switch (type.ElementType)
			{
				case ElementKind.Void:
					{
						return ((IPrimitiveTypeReference)type).EncodePrimitiveType();
					}
				case ElementKind.Boolean:
					{
						return ((ITypeDefinition)type).EncodeClassReference();
					}
				case ElementKind.Character:
					{
						return ((IFunctionType)type).EncodeArraySignature();
					}
				case ElementKind.Integer:
					{
						return ((IGenericType)type).EncodeGenericInstanceSignature();
					}
				case ElementKind.Real:
					{
						return ((IWrappedType)type).EncodePointerSignature();
					}
				case ElementKind.Text:
					{
						return ((IIndexedTypeReference)type).EncodeVariableSignature();
					}
				case ElementKind.Reference:
					{
						return ((IFunctionPointerSignature)type).EncodeFunctionPointerSignature();
					}
			}
			throw new InvalidOperationException(StringTable2.TextAt193590Len84());
		}

		internal static IEnumerable<byte> EncodePrimitiveType(this IPrimitiveTypeReference primitiveType)
		{
			if (primitiveType == null)
			{
				throw new ArgumentNullException(StringTable2.TextAt4170Len8());
			}
			// The byte written is the enum value itself, so the listed PrimitiveKind members must
			// hold their signature codes; any other member is rejected.
			switch (primitiveType.Type)
			{
				case PrimitiveKind.Void:
				case PrimitiveKind.Boolean:
				case PrimitiveKind.Char:
				case PrimitiveKind.SByte:
				case PrimitiveKind.Byte:
				case PrimitiveKind.Int16:
				case PrimitiveKind.UInt16:
				case PrimitiveKind.Int32:
				case PrimitiveKind.UInt32:
				case PrimitiveKind.Int64:
				case PrimitiveKind.UInt64:
				case PrimitiveKind.Single:
				case PrimitiveKind.Double:
				case PrimitiveKind.String:
				case PrimitiveKind.IntPtr:
				case PrimitiveKind.UIntPtr:
				case PrimitiveKind.TypedReference:
				case PrimitiveKind.Object:
					{
						yield return (byte)primitiveType.Type;
						break;
					}
				default:
					{
						throw new InvalidOperationException(string.Format(StringTable2.TextAt191024Len52(), primitiveType.Type));
					}
			}
		}

		internal static IEnumerable<byte> EncodeClassReference(this ITypeDefinition typeDefinition)
		{
			if (typeDefinition == null)
			{
				throw new ArgumentNullException(StringTable2.TextAt4170Len8());
			}
			// The lead byte is 17 for types where IsStatic is true, otherwise 18; the type token
			// follows.
			if (typeDefinition.IsStatic())
			{
				yield return 17;
			}
			else
			{
				yield return 18;
			}
			foreach (byte encodedByte in SignatureEncoder.EncodeTypeDefOrRef(typeDefinition.GetToken()))
			{
				yield return encodedByte;
			}
		}

		internal static IEnumerable<byte> EncodeArraySignature(this IFunctionType arrayType)
		{
			if (arrayType == null)
			{
				throw new ArgumentNullException(StringTable2.TextAt4170Len8());
			}
			// Sizes and lower bounds are copied into lists up front so their counts can be written
			// before their values.
			List<int> sizes = new List<int>(arrayType.GetModifierTokens());
			List<int> lowerBounds = new List<int>(arrayType.GetParameterTokens());
			// Rank 1 with no sizes or bounds takes the short form: 29 followed only by the element
			// type.
			if (arrayType.GetParameterCount() == 1 && sizes.Count == 0 && lowerBounds.Count == 0)
			{
				yield return 29;
				foreach (byte elementTypeByte in SignatureEncoder.EncodeTypeSignature(arrayType.GetReturnType()))
				{
					yield return elementTypeByte;
				}
				yield break;
			}
			// Long form order: 20, element type, rank, size count, sizes, bound count, bounds, all
			// but the element type compressed.
			yield return 20;
			foreach (byte dimensionByte in SignatureEncoder.EncodeTypeSignature(arrayType.GetReturnType()))
			{
				yield return dimensionByte;
			}
			foreach (byte rankByte in SignatureEncoder.EncodeCompressedUInt((uint)arrayType.GetParameterCount()))
			{
				yield return rankByte;
			}
			foreach (byte sizeCountByte in SignatureEncoder.EncodeCompressedUInt((uint)sizes.Count))
			{
				yield return sizeCountByte;
			}
			foreach (int sizeValue in sizes)
			{
				foreach (byte sizeByte in SignatureEncoder.EncodeCompressedUInt((uint)sizeValue))
				{
					yield return sizeByte;
				}
			}
			foreach (byte lowerBoundCountByte in SignatureEncoder.EncodeCompressedUInt((uint)lowerBounds.Count))
			{
				yield return lowerBoundCountByte;
			}
			foreach (int lowerBoundValue in lowerBounds)
			{
				foreach (byte lowerBoundByte in SignatureEncoder.EncodeCompressedUInt((uint)lowerBoundValue))
				{
					yield return lowerBoundByte;
				}
			}
		}

		internal static IEnumerable<byte> EncodeGenericInstanceSignature(this IGenericType genericType)
		{
			if (genericType == null)
			{
				throw new ArgumentNullException(StringTable2.TextAt4170Len8());
			}
			// After 21 comes the generic type itself, then the argument count and each argument.
			yield return 21;
			ITypeReference2 targetType = genericType.GetTargetType();
			// With no target type, the token from IHasToken is encoded instead; if the object does
			// not implement IHasToken either, enumeration fails with ArgumentException.
			if (targetType == null)
			{
				IHasToken tokenSource = genericType as IHasToken;
				if (tokenSource == null)
				{
					throw new ArgumentException(StringTable2.TextAt190520Len42());
				}
				foreach (byte typeByte in SignatureEncoder.EncodeTypeDefOrRef(tokenSource.GetToken()))
				{
					yield return typeByte;
				}
			}
			else
			{
				foreach (byte openingByte in SignatureEncoder.EncodeTypeSignature(genericType.GetTargetType()))
				{
					yield return openingByte;
				}
			}
			// The arguments are gathered into a list so the count can be written before the
			// arguments are enumerated.
			List<ITypeReference2> typeArguments = new List<ITypeReference2>(genericType.GetTypeArguments());
			foreach (byte argumentCountByte in SignatureEncoder.EncodeCompressedUInt((uint)typeArguments.Count))
			{
				yield return argumentCountByte;
			}
			foreach (ITypeReference2 typeArgument in typeArguments)
			{
				foreach (byte argumentByte in SignatureEncoder.EncodeTypeSignature(typeArgument))
				{
					yield return argumentByte;
				}
			}
		}

		internal static IEnumerable<byte> EncodeVariableSignature(this IIndexedTypeReference indexedType)
		{
			if (indexedType == null)
			{
				throw new ArgumentNullException(StringTable2.TextAt4170Len8());
			}
			// 19 or 30 marks the shape, and the compressed Index follows; a negative Index turns
			// into a large uint and fails compression.
			switch (indexedType.Type)
			{
				case ArrayShape.Vector:
					yield return 19;
					break;
				case ArrayShape.Multidimensional:
					yield return 30;
					break;
				default:
					throw new InvalidOperationException(StringTable2.TextAt189942Len58());
			}
			foreach (byte indexByte in SignatureEncoder.EncodeCompressedUInt((uint)indexedType.Index))
			{
				yield return indexByte;
			}
		}

		internal static IEnumerable<byte> EncodePointerSignature(this IWrappedType wrappedType)
		{
			if (wrappedType == null)
			{
				throw new ArgumentNullException(StringTable2.TextAt4170Len8());
			}
			// Required writes 16 and Optional writes 15, then the wrapped element type follows
			// through EncodeTypeSignature.
			switch (wrappedType.GetKind())
			{
				case ModifierKind.Required:
					yield return 16;
					break;
				case ModifierKind.Optional:
					yield return 15;
					break;
				default:
					throw new InvalidOperationException(StringTable2.TextAt189452Len46());
			}
			foreach (byte pointerByte in SignatureEncoder.EncodeTypeSignature(wrappedType.GetElementType()))
			{
				yield return pointerByte;
			}
		}

		internal static IEnumerable<byte> EncodeFunctionPointerSignature(this IFunctionPointerSignature functionPointer)
		{
			if (functionPointer == null)
			{
				throw new ArgumentNullException(StringTable2.TextAt4170Len8());
			}
			// Only the single lead byte 27 is written; nothing of the signature's contents
			// follows.
			yield return 27;
		}
	}
}
