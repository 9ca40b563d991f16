using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax
{
	/// <summary>
	/// A node that gives another node a name: its first child is the aliased node and the child
	/// after it, when present, the alias.
	/// </summary>
	[Serializable]
	public abstract class Alias : Element
	{
		/// <summary>The node being aliased.</summary>
		public virtual Element AliasedElement
		{
			get { return getFirstChild(); }
		}

		/// <summary>The node holding the alias, or null when none was given.</summary>
		protected virtual Element AliasName
		{
			get
			{
				Element first = getFirstChild();
				return first == null ? null : first.getNextSibling();
			}
		}

		/// <summary>Applies the properties this alias gives its surroundings, as when the tree's properties are set.</summary>
		public void SetDefaultProperties(bool caseSensitive)
		{
			SetProperties(caseSensitive);
		}

		/// <summary>The alias without quotes, or null when none was given.</summary>
		public string AliasedTo
		{
			get
			{
				Element name = AliasName;
				if (name == null) return null;
				string text = name.getText();
				if (string.IsNullOrEmpty(text) && name.getFirstChild() != null) text = name.getFirstChild().getText();
				return Name.RemoveQuotesFromIdentifier(text);
			}
		}
	}
}
