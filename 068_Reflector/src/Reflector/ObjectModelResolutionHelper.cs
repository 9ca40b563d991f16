/*
 * Finds the assembly reference that a namespace or type reference belongs to by walking owner
 * links. A namespace answers with the first of its types that resolves. A type climbs nested
 * owners until it reaches an assembly reference, or a module reference that is resolved to its
 * assembly.
 */
using Reflector.CodeModel;
using System;

namespace Reflector
{
	internal static class ObjectModelResolutionHelper
	{
		public static IAssemblyReference GetAssemblyReference(INamespace ns)
		{
			if (ns != null)
			{
				ITypeDeclarationCollection types = ns.Types;
				if (types.Count > 0)
				{
					foreach (ITypeDeclaration type in types)
					{
						IAssemblyReference value = GetAssemblyReference(type);
						if (value != null)
							return value;
					}
				}
			}

			return null;
		}

		public static IAssemblyReference GetAssemblyReference(ITypeReference value)
		{
			if (value.Owner is ITypeReference)
				return GetAssemblyReference(value.Owner as ITypeReference);
			if (value.Owner is IAssemblyReference)
				return (value.Owner as IAssemblyReference);
			if (value.Owner is IModuleReference)
			{
				IModuleReference moduleReference = (IModuleReference)value.Owner;
				IModule module = moduleReference.Resolve();
				if (module != null)
					return module.Assembly;
				return null;
			}
			// Any other owner kind, including a null owner, lands here.
			throw new NotSupportedException("Owner of the instance value is invalid.");
		}
	}
}
