/*
 * Inspects metadata-model modules and type declarations for language output. It maps a module's PE
 * header flags to a platform target string, and decides whether a type declaration was produced by
 * a compiler. That decision first checks the type's name shape, then searches its custom
 * attributes by namespace and name. When matching an attribute's constructor declaring type,
 * required and optional modifiers are unwrapped.
 */
using Reflector.CodeModel;

namespace Reflector.Application.Languages {
	internal static class LanguageHelper {
		/// <summary>
		/// Returns null when the runtime version is missing, starts with "V1.0.", or the module is
		/// Itanium. Otherwise it returns x64 for PE32+, x86 when 32-bit is required, and anycpu in
		/// the remaining case.
		/// </summary>
		internal static string GetPlatformTarget(IModule module) {
			if (module.TargetRuntimeVersion != null && !module.TargetRuntimeVersion.StartsWith("V1.0.")) {
				if (module.Itanium) {
					return null;
				}
				if (!module.Pe32Plus) {
					if (!module.Required32Bit) {
						return "anycpu";
					}
					return "x86";
				}
				return "x64";
			}
			return null;
		}

		/// <summary>
		/// A name beginning with "&lt;" in the empty namespace counts as generated without looking
		/// at attributes. Otherwise CompilerGeneratedAttribute marks the type as generated unless
		/// EditorBrowsableAttribute from the Microsoft.VisualBasic namespace is also present.
		/// </summary>
		internal static bool IsCompilerGeneratedType(ITypeDeclaration value) {
			if (value.Namespace.Length == 0 && value.Name.StartsWith("<")) {
				return true;
			}
			ICustomAttribute customAttribute = GetCustomAttribute(value, "System.Runtime.CompilerServices", "CompilerGeneratedAttribute");
			if (customAttribute != null) {
				ICustomAttribute customAttribute2 = GetCustomAttribute(value, "Microsoft.VisualBasic", "EditorBrowsableAttribute");
				if (customAttribute2 == null) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the first attribute whose constructor's declaring type matches, or null when
		/// none does.
		/// </summary>
		private static ICustomAttribute GetCustomAttribute(ICustomAttributeProvider value, string namespaceName, string name) {
			foreach (ICustomAttribute customAttribute in value.Attributes) {
				IType declaringType = customAttribute.Constructor.DeclaringType;
				if (IsType(declaringType, namespaceName, name)) {
					return customAttribute;
				}
			}
			return null;
		}

		private static bool IsType(IType value, string namespaceName, string name) {
			bool result;
			if (value is ITypeReference) {
				ITypeReference typeReference = (ITypeReference)value;
				if (typeReference.Name == name && typeReference.Namespace == namespaceName) {
					// A reference with the right name but any generic arguments does not match.
					result = (typeReference.GenericArguments.Count == 0);
					return result;
				}
				result = false;
				return result;
			} else {
				// Modifier wrappers recurse into their element type; any other kind of type is not
				// a match.
				if (value is IRequiredModifier) {
					result = IsType(((IRequiredModifier)value).ElementType, namespaceName, name);
					return result;
				}
				if (value is IOptionalModifier) {
					result = IsType(((IOptionalModifier)value).ElementType, namespaceName, name);
					return result;
				}
			}
			result = false;
			return result;
		}
	}
}
