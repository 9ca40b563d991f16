using System;
using System.Collections;
using System.Collections.Generic;
using antlr;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Factory;
using ZalriLio.DalbeBex.ASTParser.Interfaces;
using ZalriLio.DalbeBex.ASTParser.Properties;

namespace ZalriLio.DalbeBex.ASTParser.Syntax
{
	/// <summary>
	/// Node of the parse tree built by StandardFactory. It keeps its token's span (Start, End) and
	/// the span of its whole subtree (TreeStart, TreeEnd) as character offsets, End exclusive; -1
	/// means not known. Parents are recorded as children are linked. Properties (table aliases,
	/// variables, resolvers) are set on nodes and seen by the nodes their axis reaches.
	/// </summary>
	[Serializable]
	public class Element : CommonAST, IParserNode, IEnumerable<Element>
	{
		private int m_Start = -1;
		private int m_End = -1;
		private int m_TreeStart = -1;
		private int m_TreeEnd = -1;
		private int m_Line;
		private int m_Column;
		[NonSerialized] private Element m_Parent;
		[NonSerialized] private ElementCache m_Cache;
		private List<PropertyWithData> m_Properties;
		private List<object> m_EmptyGroups;
		private bool m_PropertiesSet;

		#region Positions
		public int Start
		{
			get { return m_Start; }
			set
			{
				m_Start = value;
				if (value >= 0 && (m_TreeStart < 0 || value < m_TreeStart)) m_TreeStart = value;
			}
		}

		public int End
		{
			get { return m_End; }
			set
			{
				m_End = value;
				if (value > m_TreeEnd) m_TreeEnd = value;
			}
		}

		public int TreeStart
		{
			get { return m_TreeStart; }
			set { m_TreeStart = value; }
		}

		public int TreeEnd
		{
			get { return m_TreeEnd; }
			set { m_TreeEnd = value; }
		}

		public int Line
		{
			get { return m_Line; }
			set { m_Line = value; }
		}

		public int Column
		{
			get { return m_Column; }
			set { m_Column = value; }
		}

		public override int getLine() { return m_Line; }
		public override int getColumn() { return m_Column; }
		#endregion

		#region Initialisation
		public override void initialize(IToken tok)
		{
			if (tok == null) return;
			base.initialize(tok);
			m_Line = tok.getLine();
			m_Column = tok.getColumn();
			SqlToken sqlToken = tok as SqlToken;
			if (sqlToken != null)
			{
				Start = sqlToken.Start;
				End = sqlToken.Start + (tok.getText() ?? string.Empty).Length;
			}
		}

		public override void initialize(AST t)
		{
			base.initialize(t);
			Element element = t as Element;
			if (element != null)
			{
				m_Start = element.m_Start;
				m_End = element.m_End;
				m_TreeStart = element.m_TreeStart;
				m_TreeEnd = element.m_TreeEnd;
				m_Line = element.m_Line;
				m_Column = element.m_Column;
			}
		}
		#endregion

		#region Tree
		public Element Parent
		{
			get { return m_Parent; }
		}

		public new Element FirstChild
		{
			get { return getFirstChild(); }
		}

		public new Element NextSibling
		{
			get { return getNextSibling(); }
		}

		public new Element getFirstChild()
		{
			return base.getFirstChild() as Element;
		}

		public new Element getNextSibling()
		{
			return base.getNextSibling() as Element;
		}

		public override void setFirstChild(AST c)
		{
			base.setFirstChild(c);
			for (AST child = c; child != null; child = child.getNextSibling())
			{
				Element element = child as Element;
				if (element != null) element.m_Parent = this;
			}
			ClearCache();
		}

		public override void setNextSibling(AST n)
		{
			base.setNextSibling(n);
			for (AST sibling = n; sibling != null; sibling = sibling.getNextSibling())
			{
				Element element = sibling as Element;
				if (element != null) element.m_Parent = m_Parent;
			}
			if (m_Parent != null) m_Parent.ClearCache();
		}

		public override void addChild(AST node)
		{
			if (node == null) return;
			AST last = base.getFirstChild();
			if (last == null)
			{
				setFirstChild(node);
				return;
			}
			while (last.getNextSibling() != null) last = last.getNextSibling();
			last.setNextSibling(node);
			for (AST sibling = node; sibling != null; sibling = sibling.getNextSibling())
			{
				Element element = sibling as Element;
				if (element != null) element.m_Parent = this;
			}
			ClearCache();
		}

		/// <summary>The direct children, first to last.</summary>
		public IList<Element> GetChildren()
		{
			var children = new List<Element>();
			for (AST child = base.getFirstChild(); child != null; child = child.getNextSibling())
			{
				Element element = child as Element;
				if (element != null) children.Add(element);
			}
			return children;
		}

		public IEnumerator<Element> GetEnumerator()
		{
			return GetChildren().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Follows a path of node types down from this node: the first child of the first type,
		/// then its first child of the second type, and so on; null when a step is missing.
		/// </summary>
		public Element ChildElementNamed(params int[] path)
		{
			Element current = this;
			foreach (int type in path)
			{
				Element found = null;
				foreach (Element child in current.GetChildren())
				{
					if (child.Type == type)
					{
						found = child;
						break;
					}
				}
				if (found == null) return null;
				current = found;
			}
			return current;
		}

		/// <summary>The text of this node (the same as getText).</summary>
		public string GetText()
		{
			return getText();
		}

		/// <summary>
		/// Null when this node and its subtree have the shape their type needs; otherwise the node
		/// where the shape breaks.
		/// </summary>
		public virtual AST CheckStructure()
		{
			foreach (Element child in GetChildren())
			{
				AST bad = child.CheckStructure();
				if (bad != null) return bad;
			}
			return null;
		}
		#endregion

		#region Cache
		protected ElementCache Cache
		{
			get { return m_Cache; }
		}

		protected virtual ElementCache CreateCache()
		{
			return new ElementCache(this);
		}

		public virtual void CacheChildren()
		{
			if (m_Cache == null) m_Cache = CreateCache();
		}

		private void ClearCache()
		{
			m_Cache = null;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Sets the properties this node gives its surroundings. The base walks the children; a
		/// subclass applies its own and then calls the base.
		/// </summary>
		protected virtual void SetProperties(bool caseSensitive)
		{
			foreach (Element child in GetChildren())
				child.SetProperties(caseSensitive);
		}

		/// <summary>
		/// Sets the properties of this statement's subtree now, before it is joined to its batch;
		/// the tree is then not walked again for them.
		/// </summary>
		public void SetDefaultProperties(bool caseSensitive)
		{
			m_PropertiesSet = true;
			SetProperties(caseSensitive);
		}

		/// <summary>The properties set on this node that the nodes after it see (Right and ChildrenAndSiblings).</summary>
		public ICollection<PropertyWithData> PropertiesForSiblings()
		{
			var result = new List<PropertyWithData>();
			if (m_Properties == null) return result;
			foreach (PropertyWithData data in m_Properties)
				if (data.Axis == PropertyAxis.Right || data.Axis == PropertyAxis.ChildrenAndSiblings) result.Add(data);
			return result;
		}

		/// <summary>Runs SetProperties once over the whole tree this node belongs to.</summary>
		private void EnsureProperties()
		{
			Element top = this;
			while (top.m_Parent != null) top = top.m_Parent;
			if (top.m_PropertiesSet) return;
			top.m_PropertiesSet = true;
			top.SetProperties(false);
		}

		/// <summary>
		/// Records a property on this node. Children: seen by this node and its subtree;
		/// ChildrenAndSiblings: also by later siblings and their subtrees; Right: by later siblings
		/// and their subtrees only; Inherited: by this node and everything below or after it.
		/// </summary>
		public void ApplyProperty(Property property, PropertyAxis axis, PropertyConflict conflict, object value)
		{
			if (m_Properties == null) m_Properties = new List<PropertyWithData>();
			int index = m_Properties.FindIndex(p => p.Property.Equals(property));
			if (index >= 0)
			{
				// Replace overwrites; a clash or duplicate keeps the first value set here.
				if (conflict == PropertyConflict.Replace)
					m_Properties[index] = new PropertyWithData(property, axis, conflict, value);
				return;
			}
			m_Properties.Add(new PropertyWithData(property, axis, conflict, value));
		}

		/// <summary>Marks this node and its subtree with a value, replacing one set here before.</summary>
		public void ApplyProperty(Property property, object value)
		{
			ApplyProperty(property, PropertyAxis.Children, PropertyConflict.Replace, value);
		}

		/// <summary>Starts an empty scope for a group: values of that group set above are not seen here.</summary>
		public void SetEmptyGroup(object groupIdentifier)
		{
			if (m_EmptyGroups == null) m_EmptyGroups = new List<object>();
			if (!m_EmptyGroups.Contains(groupIdentifier)) m_EmptyGroups.Add(groupIdentifier);
		}

		/// <summary>The value of a property as seen from this node, or null when none is in scope.</summary>
		public object ValueForProperty(Property property)
		{
			EnsureProperties();
			foreach (PropertyWithData data in VisibleProperties(true))
				if (data.Property.Equals(property)) return data.Value;
			return null;
		}

		/// <summary>
		/// The properties of a group seen from this node, nearest first. With inherited false only
		/// those set on this node itself count.
		/// </summary>
		public ICollection<Property> PropertiesInGroup(object groupIdentifier, bool inherited)
		{
			EnsureProperties();
			var result = new List<Property>();
			foreach (PropertyWithData data in VisibleProperties(inherited))
			{
				if (!Equals(data.Property.GroupIdentifier, groupIdentifier)) continue;
				if (!result.Contains(data.Property)) result.Add(data.Property);
			}
			return result;
		}

		private IEnumerable<PropertyWithData> VisibleProperties(bool inherited)
		{
			var closed = new List<object>();
			Element node = this;
			bool self = true;
			while (node != null)
			{
				if (node.m_Properties != null)
				{
					foreach (PropertyWithData data in node.m_Properties)
					{
						if (closed.Contains(data.Property.GroupIdentifier)) continue;
						if (self && data.Axis != PropertyAxis.Right) yield return data;
						else if (!self && data.Axis != PropertyAxis.NoAxis && data.Axis != PropertyAxis.Right) yield return data;
					}
				}
				if (!inherited) yield break;
				// Earlier siblings pass on what they set for the nodes to their right.
				if (node.m_Parent != null)
				{
					var before = new List<Element>();
					foreach (Element sibling in node.m_Parent.GetChildren())
					{
						if (sibling == node) break;
						before.Add(sibling);
					}
					for (int i = before.Count - 1; i >= 0; i--)
					{
						if (before[i].m_Properties == null) continue;
						foreach (PropertyWithData data in before[i].m_Properties)
						{
							if (closed.Contains(data.Property.GroupIdentifier)) continue;
							if (data.Axis == PropertyAxis.Right || data.Axis == PropertyAxis.ChildrenAndSiblings || data.Axis == PropertyAxis.Inherited)
								yield return data;
						}
					}
				}
				if (node.m_EmptyGroups != null) closed.AddRange(node.m_EmptyGroups);
				node = node.m_Parent;
				self = false;
			}
		}
		#endregion
	}

	/// <summary>Values a node works out from its children once and keeps until its children change.</summary>
	public class ElementCache
	{
		public ElementCache(Element owner)
		{
			Owner = owner;
		}

		public Element Owner { get; }
	}
}
