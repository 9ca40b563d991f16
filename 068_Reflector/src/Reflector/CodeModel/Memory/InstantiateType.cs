/*
 * Substitutes the arguments of a given generic type and generic method context for the generic
 * parameters inside a type, rebuilding composite types on the way. BindGenericType dispatches on
 * the kind of type. Constructed type references, arrays, pointers, references and modifiers are
 * copied into fresh objects whose element or argument types are bound recursively. Generic
 * parameters and generic arguments are mapped by their owner and position. Either context may be
 * null, in which case parameters owned by that kind of owner are left as they are, and kinds not
 * handled raise NotSupportedException.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	internal sealed class InstantiateType
	{
		/// <summary>
		/// The private constructor keeps this a static helper with no instances.
		/// </summary>
		private InstantiateType()
		{
		}

		public static IType BindGenericType(IType type, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
		{
			ITypeReference typeReference = type as ITypeReference;
			if (typeReference != null)
			{
				// A reference that is not a generic instance has nothing to substitute, so the
				// same object is returned.
				if (typeReference.GenericType == null)
					return typeReference;
				// Example: a reference whose argument list is [T], where T belongs to a type at
				// position 0, bound with a type context whose arguments are [int], becomes a new
				// instance reference with the same GenericType and the arguments [int].
				IType[] genericArguments = new IType[typeReference.GenericArguments.Count];
				for (int index = 0; index < genericArguments.Length; index++)
					genericArguments[index] = BindGenericType(typeReference.GenericArguments[index], genericType, genericMethod);
				ITypeReference result = new TypeInstanceReference();
				result.GenericType = typeReference.GenericType;
				result.GenericArguments.AddRange(genericArguments);
				return result;
			}
			IArrayType arrayType = type as IArrayType;
			if (arrayType != null)
			{
				IArrayType result = new ArrayType();
				result.ElementType = BindGenericType(arrayType.ElementType, genericType, genericMethod);
				// Dimensions are carried over unchanged; only the element type is bound.
				result.Dimensions.AddRange(arrayType.Dimensions);
				return result;
			}
			IPointerType pointerType = type as IPointerType;
			if (pointerType != null)
			{
				IPointerType result = new PointerType();
				result.ElementType = BindGenericType(pointerType.ElementType, genericType, genericMethod);
				return result;
			}
			IReferenceType referenceType = type as IReferenceType;
			if (referenceType != null)
			{
				IReferenceType result = new ReferenceType();
				result.ElementType = BindGenericType(referenceType.ElementType, genericType, genericMethod);
				return result;
			}
			IOptionalModifier optionalModifier = type as IOptionalModifier;
			if (optionalModifier != null)
			{
				IOptionalModifier result = new OptionalModifier();
				// The bound modifier is cast back to ITypeReference, so a modifier that binds to
				// some other kind of type throws InvalidCastException.
				result.Modifier = (ITypeReference)BindGenericType(optionalModifier.Modifier, genericType, genericMethod);
				result.ElementType = BindGenericType(optionalModifier.ElementType, genericType, genericMethod);
				return result;
			}
			IRequiredModifier requiredModifier = type as IRequiredModifier;
			if (requiredModifier != null)
			{
				IRequiredModifier result = new RequiredModifier();
				result.Modifier = (ITypeReference)BindGenericType(requiredModifier.Modifier, genericType, genericMethod);
				result.ElementType = BindGenericType(requiredModifier.ElementType, genericType, genericMethod);
				return result;
			}
			IFunctionPointer functionPointer = type as IFunctionPointer;
			if (functionPointer != null)
				throw new NotSupportedException("function pointer not supported");
			// Generic parameters are tested before generic arguments, so an object implementing
			// both interfaces takes this branch.
			IGenericParameter genericParameter = type as IGenericParameter;
			if (genericParameter != null)
			{
				ITypeReference ownerType = genericParameter.Owner as ITypeReference;
				if (ownerType != null)
				{
					// A parameter owned by a type takes the argument at the same position from the
					// type context; with no context it stays unbound.
					if (genericType == null)
						return genericParameter;
					else
						return genericType.GenericArguments[genericParameter.Position];
				}
				IMethodReference methodOwner = genericParameter.Owner as IMethodReference;
				if (methodOwner != null)
				{
					if (genericMethod == null)
						return genericParameter;
					else
						return genericMethod.GenericArguments[genericParameter.Position];
				}
				throw new NotSupportedException("unsupported generic parameter owner");
			}
			IGenericArgument genericArgument = type as IGenericArgument;
			if (genericArgument != null)
			{
				IType resolvedType = genericArgument.Resolve();
				// An argument that resolves to another argument that is not a parameter is bound
				// through that target instead, so chains of arguments are followed before the
				// argument is re-homed below.
				if (resolvedType != null && resolvedType is IGenericArgument && !(resolvedType is IGenericParameter))
					return BindGenericType(resolvedType, genericType, genericMethod);
				ITypeReference ownerType = genericArgument.Owner as ITypeReference;
				if (ownerType != null)
				{
					if (genericType == null)
						return genericArgument;
					// Instead of looking up a value, this makes a fresh argument that points at
					// the same position of the new owner.
					IGenericArgument result = new GenericArgument();
					result.Owner = genericType;
					result.Position = genericArgument.Position;
					return result;
				}
				IMethodReference methodOwner = genericArgument.Owner as IMethodReference;
				if (methodOwner != null)
				{
					if (genericMethod == null)
						return genericArgument;
					IGenericArgument result = new GenericArgument();
					result.Owner = genericMethod;
					result.Position = genericArgument.Position;
					return result;
				}
				throw new NotSupportedException("unsupported generic argument owner");
			}
			throw new NotSupportedException("unsupported type");
		}
	}
}
