/*
 * Builds a namespace collection from a loosely typed sequence of type declarations; a null
 * sequence yields an empty collection.
 */
using System.Collections.Generic;

namespace Reflector.CodeModel
{
	internal static class NamespaceCollectionFactory
	{
		public static INamespaceCollection CreateNamespaceCollection(System.Collections.IEnumerable typeDeclarations)
		{
			NamespaceCollection namespaceCollection = new NamespaceCollection();

			if (typeDeclarations != null)
			{
				// Each element is cast to ITypeDeclaration, so any other element type throws.
				foreach (ITypeDeclaration typeDeclaration in typeDeclarations)
				{
					namespaceCollection.AddTypeDeclaration(typeDeclaration);
				}
			}

			return namespaceCollection;
		}
	}
}
