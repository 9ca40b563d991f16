/*
 * Wraps another XPathNavigator and forwards nearly every call to it, passing names, string values,
 * attribute values, evaluation results and ToString through a shared StringCache. Navigators
 * handed out by Clone, CreateNavigator and SelectSingleNode are wrapped again with the same cache.
 * Node iterators from the Select methods, their Current navigators and their enumerators are
 * wrapped as well, so a whole read keeps going through the cache. Navigator arguments that are
 * themselves wrappers are unwrapped before being passed to the inner navigator. Movement, editing,
 * namespace lookup and typed value conversions go straight to the inner navigator without the
 * cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
	/// <summary>
	/// Wraps the String cache around an XPathNavigator
	/// 
	/// Similar to how XmlTextReader works to decrease the memory footprint of reading XML.
	/// If you have a lot of overlap in the values/names in the document, storing 1 string 
	/// multiple times is much more efficient
	/// </summary>
	internal sealed class StringCacheXPathNavigator : XPathNavigator
	{
		/// <summary>
		/// Every position, movement and edit belongs to this inner navigator; the wrapper holds no
		/// position of its own, so moving the wrapper moves m_Nav.
		/// </summary>
		private readonly XPathNavigator m_Nav;
		/// <summary>
		/// The same instance is passed to every wrapper and iterator derived from this one, so one
		/// cache serves the whole traversal.
		/// </summary>
		private readonly StringCache m_StringCache;

		/// <summary>
		/// Both references are stored as given; the cache is shared, not copied.
		/// </summary>
		public StringCacheXPathNavigator(XPathNavigator nav, StringCache cache)
		{
			m_Nav = nav;
			m_StringCache = cache;
		}

		#region Properties

		public override string BaseURI
		{
			get { return m_Nav.BaseURI; }
		}

		public override bool CanEdit
		{
			get { return m_Nav.CanEdit; }
		}

		public override bool HasAttributes
		{
			get { return m_Nav.HasAttributes; }
		}

		public override bool HasChildren
		{
			get { return m_Nav.HasChildren; }
		}

		/// <summary>
		/// The setter forwards the edit, so it only works when the inner navigator reports CanEdit.
		/// </summary>
		public override string InnerXml
		{
			get { return m_Nav.InnerXml; }
			set { m_Nav.InnerXml = value; }
		}

		public override bool IsEmptyElement
		{
			get { return m_Nav.IsEmptyElement; }
		}

		/// <summary>
		/// Element and attribute names repeat heavily across a document, so LocalName and Name go
		/// through the cache, while NamespaceURI and Prefix below are forwarded unchanged.
		/// </summary>
		public override string LocalName
		{
			get { return m_StringCache.Cache(m_Nav.LocalName); }
		}

		public override string Name
		{
			get { return m_StringCache.Cache(m_Nav.Name); }
		}

		public override string NamespaceURI
		{
			get { return m_Nav.NamespaceURI; }
		}

		public override XmlNameTable NameTable
		{
			get { return m_Nav.NameTable; }
		}

		public override XPathNodeType NodeType
		{
			get { return m_Nav.NodeType; }
		}

		public override string OuterXml
		{
			get { return m_Nav.OuterXml; }
		}

		public override string Prefix
		{
			get { return m_Nav.Prefix; }
		}

		public override IXmlSchemaInfo SchemaInfo
		{
			get { return m_Nav.SchemaInfo; }
		}

		/// <summary>
		/// The inner result is an object, possibly a node object rather than a string, and is
		/// handed to m_StringCache.Cache as is.
		/// </summary>
		public override object UnderlyingObject
		{
			get { return m_StringCache.Cache(m_Nav.UnderlyingObject); }
		}

		public override string XmlLang
		{
			get { return m_Nav.XmlLang; }
		}

		#endregion

		#region Value Property overrides

		/// <summary>
		/// Each read of Value fetches the inner string again and passes it through the cache.
		/// </summary>
		public override string Value
		{
			get { return m_StringCache.Cache(m_Nav.Value); }
		}

		/// <summary>
		/// This is built from m_Nav.Value, not m_Nav.TypedValue, so it returns the cached string
		/// value even for schema-typed nodes.
		/// </summary>
		public override object TypedValue
		{
			get { return m_StringCache.Cache(m_Nav.Value); }
		}

		/// <summary>
		/// The typed conversions return value types rather than strings, so they are forwarded
		/// without touching the cache.
		/// </summary>
		public override bool ValueAsBoolean
		{
			get { return m_Nav.ValueAsBoolean; }
		}

		public override DateTime ValueAsDateTime
		{
			get { return m_Nav.ValueAsDateTime; }
		}

		public override double ValueAsDouble
		{
			get { return m_Nav.ValueAsDouble; }
		}

		public override int ValueAsInt
		{
			get { return m_Nav.ValueAsInt; }
		}

		public override long ValueAsLong
		{
			get { return m_Nav.ValueAsLong; }
		}

		public override Type ValueType
		{
			get { return m_Nav.ValueType; }
		}

		public override XmlSchemaType XmlType
		{
			get { return m_Nav.XmlType; }
		}

		#endregion

		#region Method overrides

		public override XmlWriter AppendChild()
		{
			return m_Nav.AppendChild();
		}

		public override void AppendChild(string newChild)
		{
			m_Nav.AppendChild(newChild);
		}

		public override void AppendChild(XmlReader newChild)
		{
			m_Nav.AppendChild(newChild);
		}

		/// <summary>
		/// When the new child is a wrapper, the inner navigator receives the navigator that wrapper
		/// holds, so it works with its own navigator type rather than with this class. The same
		/// unwrapping is repeated in every method below that takes a navigator argument.
		/// </summary>
		public override void AppendChild(XPathNavigator newChild)
		{
			var cache = newChild as StringCacheXPathNavigator;
			m_Nav.AppendChild(cache != null ? cache.m_Nav : newChild);
		}

		public override void AppendChildElement(string prefix, string localName, string namespaceURI, string value)
		{
			m_Nav.AppendChildElement(prefix, localName, namespaceURI, value);
		}

		public override bool CheckValidity(XmlSchemaSet schemas, ValidationEventHandler validationEventHandler)
		{
			return m_Nav.CheckValidity(schemas, validationEventHandler);
		}

		/// <summary>
		/// The clone wraps a clone of the inner navigator with the same cache, so it moves
		/// independently of this wrapper but still caches strings.
		/// </summary>
		public override XPathNavigator Clone()
		{
			return new StringCacheXPathNavigator(m_Nav.Clone(), m_StringCache);
		}

		/// <summary>
		/// Both positions are compared on inner navigators; comparing through the wrapper itself
		/// would hand the inner navigator a type it did not create.
		/// </summary>
		public override XmlNodeOrder ComparePosition(XPathNavigator nav)
		{
			var cache = nav as StringCacheXPathNavigator;
			return m_Nav.ComparePosition(cache != null ? cache.m_Nav : nav);
		}

		public override XPathExpression Compile(string xpath)
		{
			return m_Nav.Compile(xpath);
		}

		public override void CreateAttribute(string prefix, string localName, string namespaceURI, string value)
		{
			m_Nav.CreateAttribute(prefix, localName, namespaceURI, value);
		}

		public override XmlWriter CreateAttributes()
		{
			return m_Nav.CreateAttributes();
		}

		/// <summary>
		/// As with Clone, the new navigator is wrapped so strings read through it keep going
		/// through the cache.
		/// </summary>
		public override XPathNavigator CreateNavigator()
		{
			return new StringCacheXPathNavigator(m_Nav.CreateNavigator(), m_StringCache);
		}

		public override void DeleteRange(XPathNavigator lastSiblingToDelete)
		{
			var cache = lastSiblingToDelete as StringCacheXPathNavigator;
			m_Nav.DeleteRange(cache != null ? cache.m_Nav : lastSiblingToDelete);
		}

		public override void DeleteSelf()
		{
			m_Nav.DeleteSelf();
		}

		/// <summary>
		/// The result of Evaluate may be a string, number, boolean or node iterator, and it is
		/// passed to the cache as an object. Unlike Select, a node-set result is not wrapped in
		/// StringCacheXPathNodeIterator here.
		/// </summary>
		public override object Evaluate(string xpath)
		{
			return m_StringCache.Cache(m_Nav.Evaluate(xpath));
		}

		public override object Evaluate(XPathExpression expr)
		{
			return m_StringCache.Cache(m_Nav.Evaluate(expr));
		}

		public override object Evaluate(string xpath, IXmlNamespaceResolver resolver)
		{
			return m_StringCache.Cache(m_Nav.Evaluate(xpath, resolver));
		}

		public override object Evaluate(XPathExpression expr, XPathNodeIterator context)
		{
			return m_StringCache.Cache(m_Nav.Evaluate(expr, context));
		}

		/// <summary>
		/// A missing attribute comes back from the inner navigator as an empty string, which also
		/// goes through the cache.
		/// </summary>
		public override string GetAttribute(string localName, string namespaceURI)
		{
			return m_StringCache.Cache(m_Nav.GetAttribute(localName, namespaceURI));
		}

		/// <summary>
		/// Namespace URIs and prefixes are forwarded uncached, here and in the lookup methods
		/// below.
		/// </summary>
		public override string GetNamespace(string name)
		{
			return m_Nav.GetNamespace(name);
		}

		public override IDictionary<string, string> GetNamespacesInScope(XmlNamespaceScope scope)
		{
			return m_Nav.GetNamespacesInScope(scope);
		}

		public override XmlWriter InsertAfter()
		{
			return m_Nav.InsertAfter();
		}

		public override void InsertAfter(string newSibling)
		{
			m_Nav.InsertAfter(newSibling);
		}

		public override void InsertAfter(XmlReader newSibling)
		{
			m_Nav.InsertAfter(newSibling);
		}

		public override void InsertAfter(XPathNavigator newSibling)
		{
			var cache = newSibling as StringCacheXPathNavigator;
			m_Nav.InsertAfter(cache != null ? cache.m_Nav : newSibling);
		}

		public override XmlWriter InsertBefore()
		{
			return m_Nav.InsertBefore();
		}

		public override void InsertBefore(string newSibling)
		{
			m_Nav.InsertBefore(newSibling);
		}

		public override void InsertBefore(XmlReader newSibling)
		{
			m_Nav.InsertBefore(newSibling);
		}

		public override void InsertBefore(XPathNavigator newSibling)
		{
			var cache = newSibling as StringCacheXPathNavigator;
			m_Nav.InsertBefore(cache != null ? cache.m_Nav : newSibling);
		}

		public override void InsertElementAfter(string prefix, string localName, string namespaceURI, string value)
		{
			m_Nav.InsertElementAfter(prefix, localName, namespaceURI, value);
		}

		public override void InsertElementBefore(string prefix, string localName, string namespaceURI, string value)
		{
			m_Nav.InsertElementBefore(prefix, localName, namespaceURI, value);
		}

		/// <summary>
		/// The candidate is unwrapped so the inner navigator checks ancestry against a navigator of
		/// its own kind.
		/// </summary>
		public override bool IsDescendant(XPathNavigator nav)
		{
			var cache = nav as StringCacheXPathNavigator;
			return m_Nav.IsDescendant(cache != null ? cache.m_Nav : nav);
		}

		/// <summary>
		/// Equality of position is decided by the inner navigators; two distinct wrapper objects
		/// over the same node compare as the same position here.
		/// </summary>
		public override bool IsSamePosition(XPathNavigator other)
		{
			var cache = other as StringCacheXPathNavigator;
			return m_Nav.IsSamePosition(cache != null ? cache.m_Nav : other);
		}

		public override string LookupNamespace(string prefix)
		{
			return m_Nav.LookupNamespace(prefix);
		}

		public override string LookupPrefix(string namespaceURI)
		{
			return m_Nav.LookupPrefix(namespaceURI);
		}

		public override bool Matches(string xpath)
		{
			return m_Nav.Matches(xpath);
		}

		public override bool Matches(XPathExpression expr)
		{
			return m_Nav.Matches(expr);
		}

		/// <summary>
		/// MoveTo copies the position of the unwrapped navigator into m_Nav, so this wrapper now
		/// stands where other stands.
		/// </summary>
		public override bool MoveTo(XPathNavigator other)
		{
			var cache = other as StringCacheXPathNavigator;
			return m_Nav.MoveTo(cache != null ? cache.m_Nav : other);
		}

		/// <summary>
		/// Movement methods only change the inner navigator's position and return its success flag;
		/// nothing is cached on a move.
		/// </summary>
		public override bool MoveToAttribute(string localName, string namespaceURI)
		{
			return m_Nav.MoveToAttribute(localName, namespaceURI);
		}

		public override bool MoveToChild(XPathNodeType type)
		{
			return m_Nav.MoveToChild(type);
		}

		public override bool MoveToChild(string localName, string namespaceURI)
		{
			return m_Nav.MoveToChild(localName, namespaceURI);
		}

		public override bool MoveToFirst()
		{
			return m_Nav.MoveToFirst();
		}

		public override bool MoveToFirstAttribute()
		{
			return m_Nav.MoveToFirstAttribute();
		}

		public override bool MoveToFirstChild()
		{
			return m_Nav.MoveToFirstChild();
		}

		public override bool MoveToFirstNamespace(XPathNamespaceScope namespaceScope)
		{
			return m_Nav.MoveToFirstNamespace(namespaceScope);
		}

		public override bool MoveToFollowing(XPathNodeType type)
		{
			return m_Nav.MoveToFollowing(type);
		}

		/// <summary>
		/// The end boundary is unwrapped as well, since the inner navigator compares its own
		/// position against it while moving.
		/// </summary>
		public override bool MoveToFollowing(XPathNodeType type, XPathNavigator end)
		{
			var cache = end as StringCacheXPathNavigator;
			return m_Nav.MoveToFollowing(type, cache != null ? cache.m_Nav : end);
		}

		public override bool MoveToFollowing(string localName, string namespaceURI)
		{
			return m_Nav.MoveToFollowing(localName, namespaceURI);
		}

		public override bool MoveToFollowing(string localName, string namespaceURI, XPathNavigator end)
		{
			var cache = end as StringCacheXPathNavigator;
			return m_Nav.MoveToFollowing(localName, namespaceURI, cache != null ? cache.m_Nav : end);
		}

		public override bool MoveToId(string id)
		{
			return m_Nav.MoveToId(id);
		}

		public override bool MoveToNamespace(string name)
		{

			return m_Nav.MoveToNamespace(name);
		}

		public override bool MoveToNext()
		{
			return m_Nav.MoveToNext();
		}

		public override bool MoveToNext(XPathNodeType type)
		{
			return m_Nav.MoveToNext(type);
		}

		public override bool MoveToNext(string localName, string namespaceURI)
		{
			return m_Nav.MoveToNext(localName, namespaceURI);
		}

		public override bool MoveToNextAttribute()
		{
			return m_Nav.MoveToNextAttribute();
		}

		public override bool MoveToNextNamespace(XPathNamespaceScope namespaceScope)
		{
			return m_Nav.MoveToNextNamespace(namespaceScope);
		}

		public override bool MoveToParent()
		{
			return m_Nav.MoveToParent();
		}

		public override bool MoveToPrevious()
		{
			return m_Nav.MoveToPrevious();
		}

		public override void MoveToRoot()
		{
			m_Nav.MoveToRoot();
		}

		public override XmlWriter PrependChild()
		{
			return m_Nav.PrependChild();
		}

		public override void PrependChild(string newChild)
		{
			m_Nav.PrependChild(newChild);
		}

		public override void PrependChild(XmlReader newChild)
		{
			m_Nav.PrependChild(newChild);
		}

		public override void PrependChild(XPathNavigator newChild)
		{
			var cache = newChild as StringCacheXPathNavigator;
			m_Nav.PrependChild(cache != null ? cache.m_Nav : newChild);
		}

		public override void PrependChildElement(string prefix, string localName, string namespaceURI, string value)
		{
			m_Nav.PrependChildElement(prefix, localName, namespaceURI, value);
		}

		public override XmlReader ReadSubtree()
		{
			return m_Nav.ReadSubtree();
		}

		/// <summary>
		/// The range end is unwrapped; the returned XmlWriter writes straight to the inner document
		/// and bypasses the cache.
		/// </summary>
		public override XmlWriter ReplaceRange(XPathNavigator lastSiblingToReplace)
		{
			var cache = lastSiblingToReplace as StringCacheXPathNavigator;
			return m_Nav.ReplaceRange(cache != null ? cache.m_Nav : lastSiblingToReplace);
		}

		public override void ReplaceSelf(string newNode)
		{
			m_Nav.ReplaceSelf(newNode);
		}

		public override void ReplaceSelf(XmlReader newNode)
		{
			m_Nav.ReplaceSelf(newNode);
		}

		public override void ReplaceSelf(XPathNavigator newNode)
		{
			var cache = newNode as StringCacheXPathNavigator;
			m_Nav.ReplaceSelf(cache != null ? cache.m_Nav : newNode);
		}

		/// <summary>
		/// Each Select overload wraps the inner iterator, so the navigators it yields also read
		/// through the cache.
		/// </summary>
		public override XPathNodeIterator Select(string xpath)
		{
			return new StringCacheXPathNodeIterator(m_Nav.Select(xpath), m_StringCache);
		}

		public override XPathNodeIterator Select(XPathExpression expr)
		{
			return new StringCacheXPathNodeIterator(m_Nav.Select(expr), m_StringCache);
		}

		public override XPathNodeIterator Select(string xpath, IXmlNamespaceResolver resolver)
		{
			return new StringCacheXPathNodeIterator(m_Nav.Select(xpath, resolver), m_StringCache);
		}

		public override XPathNodeIterator SelectAncestors(XPathNodeType type, bool matchSelf)
		{
			return new StringCacheXPathNodeIterator(m_Nav.SelectAncestors(type, matchSelf), m_StringCache);
		}

		public override XPathNodeIterator SelectAncestors(string name, string namespaceURI, bool matchSelf)
		{
			return new StringCacheXPathNodeIterator(m_Nav.SelectAncestors(name, namespaceURI, matchSelf), m_StringCache);
		}

		public override XPathNodeIterator SelectChildren(XPathNodeType type)
		{
			return new StringCacheXPathNodeIterator(m_Nav.SelectChildren(type), m_StringCache);
		}

		public override XPathNodeIterator SelectChildren(string name, string namespaceURI)
		{
			return new StringCacheXPathNodeIterator(m_Nav.SelectChildren(name, namespaceURI), m_StringCache);
		}

		public override XPathNodeIterator SelectDescendants(XPathNodeType type, bool matchSelf)
		{
			return new StringCacheXPathNodeIterator(m_Nav.SelectDescendants(type, matchSelf), m_StringCache);
		}

		public override XPathNodeIterator SelectDescendants(string name, string namespaceURI, bool matchSelf)
		{
			return new StringCacheXPathNodeIterator(m_Nav.SelectDescendants(name, namespaceURI, matchSelf), m_StringCache);
		}

		public override XPathNavigator SelectSingleNode(string xpath)
		{
			// When no node matches, the inner navigator is null, and null is returned rather than
			// a wrapper.
			var node = m_Nav.SelectSingleNode(xpath);
			return node != null ? new StringCacheXPathNavigator(node, m_StringCache) : null;
		}

		/// <summary>
		/// Same null handling as the string overload above.
		/// </summary>
		public override XPathNavigator SelectSingleNode(XPathExpression expression)
		{
			var node = m_Nav.SelectSingleNode(expression);
			return node != null ? new StringCacheXPathNavigator(node, m_StringCache) : null;
		}

		public override XPathNavigator SelectSingleNode(string xpath, IXmlNamespaceResolver resolver)
		{
			var node = m_Nav.SelectSingleNode(xpath, resolver);
			return node != null ? new StringCacheXPathNavigator(node, m_StringCache) : null;
		}

		public override void SetTypedValue(object typedValue)
		{
			m_Nav.SetTypedValue(typedValue);
		}

		public override void SetValue(string value)
		{
			m_Nav.SetValue(value);
		}

		/// <summary>
		/// The text of ToString goes through the cache like Value.
		/// </summary>
		public override string ToString()
		{
			return m_StringCache.Cache(m_Nav.ToString());
		}

		/// <summary>
		/// The converted result is an object of the requested type and is handed to the cache as an
		/// object, as in Evaluate.
		/// </summary>
		public override object ValueAs(Type returnType)
		{
			return m_StringCache.Cache(m_Nav.ValueAs(returnType));
		}

		public override object ValueAs(Type returnType, IXmlNamespaceResolver nsResolver)
		{
			return m_StringCache.Cache(m_Nav.ValueAs(returnType, nsResolver));
		}

		/// <summary>
		/// The subtree is written by the inner navigator, so the XML produced does not pass through
		/// the cache.
		/// </summary>
		public override void WriteSubtree(XmlWriter writer)
		{
			m_Nav.WriteSubtree(writer);
		}

		#endregion
		#region Iterator

		/// <summary>
		/// Adapts an inner node iterator so that every navigator it yields is wrapped with the same
		/// cache; counting and advancing stay with the inner iterator.
		/// </summary>
		private sealed class StringCacheXPathNodeIterator : XPathNodeIterator
		{
			private readonly XPathNodeIterator m_Iterator;
			private readonly StringCache m_StringCache;

			public StringCacheXPathNodeIterator(XPathNodeIterator iterator, StringCache cache)
			{
				m_Iterator = iterator;
				m_StringCache = cache;
			}

			public override int Count
			{
				get { return m_Iterator.Count; }
			}

			public override XPathNavigator Current
			{
				// A new wrapper is built on every read of Current, so two reads return different
				// objects over the same node; compare them with IsSamePosition rather than by
				// reference.
				get { return new StringCacheXPathNavigator(m_Iterator.Current, m_StringCache); }
			}

			public override int CurrentPosition
			{
				get { return m_Iterator.CurrentPosition; }
			}

			public override XPathNodeIterator Clone()
			{
				// The clone wraps a clone of the inner iterator, so it advances independently but
				// shares the cache.
				return new StringCacheXPathNodeIterator(m_Iterator.Clone(), m_StringCache);
			}

			public override IEnumerator GetEnumerator()
			{
				// The enumerator used by foreach over this iterator is wrapped too, so items
				// reached that way are cached navigators as well.
				return new StringCacheEnumerator(m_Iterator.GetEnumerator(), m_StringCache);
			}

			public override bool MoveNext()
			{
				// Advancing is delegated entirely; this wrapper keeps no position of its own.
				return m_Iterator.MoveNext();
			}
		}

		/// <summary>
		/// Wraps the inner enumerator so that enumerated navigators read through the cache.
		/// </summary>
		private sealed class StringCacheEnumerator : IEnumerator
		{
			private readonly IEnumerator m_Enumerator;
			private readonly StringCache m_StringCache;

			public StringCacheEnumerator(IEnumerator enumerator, StringCache cache)
			{
				m_Enumerator = enumerator;
				m_StringCache = cache;
			}

			#region IEnumerator Members

			public object Current
			{
				get
				{
					// Items that are not navigators are returned unchanged from the inner
					// enumerator.
					var xpathNavigator = m_Enumerator.Current as XPathNavigator;
					if (xpathNavigator != null)
					{
						return new StringCacheXPathNavigator(xpathNavigator, m_StringCache);
					}
					return m_Enumerator.Current;
				}
			}

			public bool MoveNext()
			{
				return m_Enumerator.MoveNext();
			}

			public void Reset()
			{
				// Reset is forwarded, so the inner enumerator decides whether resetting is
				// supported.
				m_Enumerator.Reset();
			}

			#endregion
		}

		#endregion

	}
}
