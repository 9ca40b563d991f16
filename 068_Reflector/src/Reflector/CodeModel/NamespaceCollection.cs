/*
 * Groups type declarations into namespaces keyed by name, and creates each namespace on first
 * lookup. The indexer never returns null: a missing name gets a new Namespace stored in a
 * SortedList, with null treated as the empty name. Enumeration therefore yields namespaces in key
 * order.
 */
using System;
using System.Collections.Generic;

namespace Reflector.CodeModel
{
	internal class NamespaceCollection : INamespaceCollection
	{
		#region INamespaceCollection Members
		public int Count
		{
			get { return table.Count; }
		}

		public void AddTypeDeclaration(ITypeDeclaration typeDeclaration)
		{
			// Types whose owner is not a module, such as nested types, are silently skipped.
			if (typeDeclaration.Owner is IModule)
			{
				INamespace namespaceBelongs = this[typeDeclaration.Namespace];
				namespaceBelongs.Types.Add(typeDeclaration);
			}
		}

		public INamespace this[string namespaceName]
		{
			get
			{
				if (namespaceName == null)
				{
					namespaceName = string.Empty;
				}

				Memory.Namespace result = (Memory.Namespace)table[namespaceName];
				if (result == null)
				{
					result = new Memory.Namespace();
					result.Name = namespaceName;
					table.Add(namespaceName, result);
				}

				return result;
			}
		}
		#endregion

		private System.Collections.SortedList table = new System.Collections.SortedList();
		#region INamespaceCollection Members

		public System.Collections.IEnumerator GetEnumerator()
		{
			return table.Values.GetEnumerator();
		}
		#endregion
	}
}
