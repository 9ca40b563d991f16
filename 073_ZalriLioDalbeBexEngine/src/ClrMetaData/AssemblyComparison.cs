/*
 * Decides whether two loaded assemblies have the same shape. It checks that they have the same
 * name and the same number of types in their last module. For each type it checks the full name,
 * the BeforeFieldInit flag, visibility, method and field counts, and then the methods and fields
 * themselves. At every level both sides are sorted by one key and compared position by position,
 * and a count check before each loop keeps the pairs aligned. The first difference ends the walk
 * with false; type-level differences are logged, but a method or field mismatch returns false with
 * no log entry.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.SmartAssembly;
using Reflector.CodeModel;

namespace ZalriLio.DalbeBex.Engine.ClrMetaData
{
	//Compares two ReflectorCode Assemblies to be identical
	internal static class AssemblyComparison
	{
		internal static bool Compare(IAssembly master, IAssembly target)
		{
			if (!System.StringComparer.Ordinal.Equals(master.Name, target.Name))
			{
				EngineLogger.CLRASM.LogError("Difference in assembly names.");
				return false;
			}

			// Only the last entry of each Modules list is examined, so types in other modules play
			// no part in the result.
			IModule masterModule = master.Modules[master.Modules.Count - 1];
			IModule targetModule = target.Modules[target.Modules.Count - 1];

			// Equal counts mean both sorted lists have the same length, so indexing the target
			// list with the master index below stays in range.
			if (masterModule.Types.Count != targetModule.Types.Count)
			{
				EngineLogger.CLRASM.LogError("Difference in number of classes");
				return false;
			}

			var sortedMasterTypes = GetSortedTypeList(masterModule.Types);
			var sortedTargetTypes = GetSortedTypeList(targetModule.Types);

			// With both lists sorted by full name, a type present on one side only shows up as the
			// first pair whose names differ.
			for (int i = 0; i < sortedMasterTypes.Count; i++)
			{
				if (!CompareClass(sortedMasterTypes[i], sortedTargetTypes[i]))
					return false;
			}
			return true;
		}

		private static bool CompareClass(ITypeDeclaration masterClass, ITypeDeclaration targetClass)
		{
			string masterClassName = masterClass.Namespace + "." + masterClass.Name;
			string targetClassName = targetClass.Namespace + "." + targetClass.Name;
			int fullNameComparison = System.StringComparer.Ordinal.Compare(masterClassName, targetClassName);
			// A negative result means the master name sorts first, for example "A.Foo" against
			// "A.Goo", so the master class is reported as having no match at this position.
			if (fullNameComparison < 0)
			{
				EngineLogger.CLRASM.LogError("Missing Class: {0}", masterClassName);
				return false;
			}
			if (fullNameComparison > 0)
			{
				EngineLogger.CLRASM.LogError("Missing Class: {0}", targetClassName);
				return false;
			}

			if (masterClass.BeforeFieldInit != targetClass.BeforeFieldInit)
			{
				EngineLogger.CLRASM.LogError("BeforeFieldInit differs in [{0}]", masterClass.Name);
				return false;
			}
			if (masterClass.Visibility != targetClass.Visibility)
			{
				EngineLogger.CLRASM.LogError("Visibility of {0} has changed from {1} to {2}", masterClassName, masterClass.Visibility, targetClass.Visibility);
				return false;
			}
			if (masterClass.Methods.Count != targetClass.Methods.Count)
			{
				EngineLogger.CLRASM.LogError("The number of methods in the class has changed");
				return false;
			}
			if (masterClass.Fields.Count != targetClass.Fields.Count)
			{
				EngineLogger.CLRASM.LogError("The number of fields in the class has changed");
				return false;
			}

			var sortedMasterMethods = GetSortedMethodList(masterClass.Methods);
			var sortedTargetMethods = GetSortedMethodList(targetClass.Methods);
			for (int i = 0; i < sortedMasterMethods.Count; i++)
			{
				if (!CompareMethod(sortedMasterMethods[i], sortedTargetMethods[i]))
					return false;
			}

			var sortedMasterFields = GetSortedFieldList(masterClass.Fields);
			var sortedTargetFields = GetSortedFieldList(targetClass.Fields);
			for (int i = 0; i < sortedMasterFields.Count; i++)
			{
				if (!CompareField(sortedMasterFields[i], sortedTargetFields[i]))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Fields match on name and visibility alone; the field type is not part of the test.
		/// </summary>
		private static bool CompareField(IFieldDeclaration masterField, IFieldDeclaration targetField)
		{
			return ((masterField.Name.CompareTo(targetField.Name) == 0)
				&& (targetField.Visibility == masterField.Visibility));
		}


		/// <summary>
		/// Methods match on name, visibility and the parameter-type text from GetSuffix, so
		/// overloads are told apart by their parameter lists; the return type is not compared.
		/// </summary>
		private static bool CompareMethod(IMethodDeclaration masterMethod, IMethodDeclaration targetMethod)
		{
			return ((masterMethod.Name.CompareTo(targetMethod.Name) == 0)
				&& ((masterMethod.Visibility == targetMethod.Visibility)
				&& (GetSuffix(masterMethod.Parameters) == GetSuffix(targetMethod.Parameters))));
		}

		private static List<ITypeDeclaration> GetSortedTypeList(ITypeDeclarationCollection types)
		{
			var toSort = new List<ITypeDeclaration>(types.Count);
			toSort.AddRange(types.Cast<ITypeDeclaration>());
			// Sort key is namespace plus name, the same full name that CompareClass checks.
			toSort.Sort((x, y) => (x.Namespace + "." + x.Name).CompareTo(y.Namespace + "." + y.Name));
			return toSort;
		}
		private static List<IFieldDeclaration> GetSortedFieldList(IFieldDeclarationCollection fields)
		{
			var fieldList = new List<IFieldDeclaration>(fields.Count);
			fieldList.AddRange(fields.Cast<IFieldDeclaration>());
			fieldList.Sort((x, y) => x.Name.CompareTo(y.Name));
			return fieldList;
		}

		private static List<IMethodDeclaration> GetSortedMethodList(IMethodDeclarationCollection methods)
		{
			var toSort = new List<IMethodDeclaration>(methods.Count);
			toSort.AddRange(methods.Cast<IMethodDeclaration>());
			// Ties on name are broken by parameter suffix and then by visibility; an overload with
			// no parameters has the empty suffix and so sorts ahead of its siblings.
			toSort.Sort((x, y) =>
			{
				int result = x.Name.CompareTo(y.Name);
				if (result != 0) return result;
				result = GetSuffix(x.Parameters).CompareTo(GetSuffix(y.Parameters));
				if (result != 0) return result;
				result = x.Visibility.CompareTo(y.Visibility);
				return result;
			});
			return toSort;
		}

		/// <summary>
		/// Returns the empty string for no parameters; otherwise it joins each parameter type's
		/// text form with commas, so types printing as A and B give "A,B".
		/// </summary>
		private static string GetSuffix(IParameterDeclarationCollection parameters)
		{
			if (parameters.Count == 0)
				return string.Empty;
			var args = new string[parameters.Count];
			for (int i = 0; i < parameters.Count; i++)
			{
				args[i] = parameters[i].ParameterType.ToString();
			}
			return string.Join(",", args);
		}
	}
}
