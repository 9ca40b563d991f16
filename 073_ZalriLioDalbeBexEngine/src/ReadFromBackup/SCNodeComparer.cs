/*
 * Orders XML schema nodes by a rank chosen from the kind of each node's component, then by name,
 * then by component id. GetType assigns the rank and Compare applies the tie-breaks.
 */
using ZalriLio.DalbeBex.ASTParser;
using System.Collections.Generic;
using System.Globalization;
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
	internal sealed class SCNodeComparer : IComparer<SCXmlNode>
	{
		/// <summary>
		/// The checks run in order, so a complex type with simple content gets rank 20, not 50.
		/// Other types rank 70 for Kind L, 72 for Kind U and 71 for any other kind; unknown
		/// component classes rank 90.
		/// </summary>
		private static int GetType(SCXmlComponent o)
		{
			if (o is SCXmlComponentAttribute)
			{
				return 10;
			}
			if (o is SCXmlComponentType)
			{
				SCXmlComponentType component = (SCXmlComponentType)o;
				if (component.IsComplexType && !component.IsSimpleContent)
				{
					return 50;
				}
				if (component.IsSimpleContent)
				{
					return 20;
				}
				if (component.Kind == 'L')
				{
					return 70;
				}
				if (component.Kind == 'U')
				{
					return 72;
				}
				return 71;
			}
			else
			{
				if (o is SCXmlComponentElement)
				{
					return 30;
				}
				if (o is SCXmlComponentModelGroup)
				{
					return 60;
				}
				if (o is SCXmlComponentNone)
				{
					return 80;
				}
				if (o is SCXmlComponentAttributeGroup)
				{
					return 40;
				}
				return 90;
			}
		}
		int IComparer<SCXmlNode>.Compare(SCXmlNode node1, SCXmlNode node2)
		{
			int iRes;
			// Nodes with the same component id compare equal, whatever their names or kinds.
			if (node1.Component.ComponentId == node2.Component.ComponentId)
			{
				iRes = 0;
			}
			else if (SCNodeComparer.GetType(node1.Component) != SCNodeComparer.GetType(node2.Component))
			{
				// The rank difference gives the sign: an attribute (10) against an element (30)
				// gives -20, which puts the attribute first.
				iRes = SCNodeComparer.GetType(node1.Component) - SCNodeComparer.GetType(node2.Component);
			}
			else
			{
				if (node1.Component is SCXmlComponentElement)
				{
					SCXmlComponentElement elemNode1 = (SCXmlComponentElement)node1.Component;
					SCXmlComponentElement elemNode2 = (SCXmlComponentElement)node2.Component;
					// Between two elements with named schema types, one with NamespaceId below
					// 65536 sorts before one at 65536 or above.
					if (elemNode1.SchemaType != null && elemNode1.SchemaType.Name != null && elemNode1.NamespaceId < 65536 && elemNode2.SchemaType != null && elemNode2.SchemaType.Name != null && elemNode2.NamespaceId >= 65536)
					{
						return -1;
					}
					if (elemNode2.SchemaType != null && elemNode2.SchemaType.Name != null && elemNode2.NamespaceId < 65536 && elemNode1.SchemaType != null && elemNode1.SchemaType.Name != null && elemNode1.NamespaceId >= 65536)
					{
						return 1;
					}
				}
				CompareInfo invComparer = CultureInfo.InvariantCulture.CompareInfo;
				// Ordinal comparison orders names by character code, independent of culture; equal
				// names fall back to the difference of the component ids.
				iRes = invComparer.Compare(node1.Component.Name, node2.Component.Name, CompareOptions.Ordinal);
				if (iRes == 0)
				{
					iRes = node1.m_Component.ComponentId - node2.m_Component.ComponentId;
				}
			}
			return iRes;
		}
	}
}
