/*
 * CONTAINS predicate that adds access to an optional PROPERTY clause on top of the shared
 * full-text checks.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[Serializable]
	public sealed class Contains : ContainsFreetextSuperClass
	{
		public bool UsesDocumentProperty
		{
			get { return FirstChild.Type == SQLTokenTypes.Contains_Property; }
		}

		public string PropertyName
		{
			get
			{
				if(!UsesDocumentProperty)
					throw new InvalidOperationException("Attempt to retrieve PropertyName for a CONTAINS clause that does not use PROPERTY");
				// The property name is the second child of the Contains_Property node, whose first
				// child is the searched column.
				return (FirstChild.FirstChild.NextSibling as Constant).StringValue;
			}
		}
	}
}
