/*
 * Sends XML elements to handlers registered by element name, reading one nesting level at a time.
 * Callers register a text callback, a reader callback or a nested decoder for each name. They then
 * call Decode with the reader positioned inside the parent element. Decode walks the sibling
 * elements, hands each mapped one to its handler, skips the rest, and returns after consuming the
 * parent's end tag. Nested decoders make this recursive for deeper structures.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace ZalriLio.SqlPrompt.Engine.Utils
{
    public class XmlDecoder
    {
        /// <summary>
        /// Maps an element name to its handler, which is an Action&lt;string&gt;, an
        /// Action&lt;XmlReader&gt; or an XmlDecoder; names match exactly and case-sensitively
        /// against reader.Name, including any prefix.
        /// </summary>
        private readonly Dictionary<string, object> _mappings = new Dictionary<string, object>(StringComparer.Ordinal);

        public XmlDecoder()
        {
        }

        public void ForElement(string name, Action<string> action) 
        {
            if (name == null) throw new ArgumentNullException("name");
            if (action == null) throw new ArgumentNullException("action");
            // Dictionary.Add throws on a duplicate key, so each name can have only one handler
            // across all three overloads.
            _mappings.Add(name, action);
        }

        public void ForElement(string name, Action<XmlReader> action)
        {
            if (name == null) throw new ArgumentNullException("name");
            if (action == null) throw new ArgumentNullException("action");
            _mappings.Add(name, action);
        }

        public void ForElement(string name, XmlDecoder subDecoder)
        {
            if (name == null) throw new ArgumentNullException("name");
            if (subDecoder == null) throw new ArgumentNullException("subDecoder");
            _mappings.Add(name, subDecoder);
        }

        /// <summary>
        /// The reader must already be on a node: a fresh reader reports NodeType None, and the loop
        /// stops at once without decoding anything. Each case advances the reader, so the loop
        /// keeps moving forward until an end tag or the end of input.
        /// </summary>
        public void Decode(XmlReader reader)
        {
            if (reader == null) throw new ArgumentNullException("reader");
            bool done = false;
            while (!done)
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        string elementName = reader.Name;
                        object handler;
                        if (_mappings.TryGetValue(elementName, out handler))
                        {
                            if (handler is Action<string>)
                            {
                                // Reads the element's text content and leaves the reader past its
                                // end tag, so no extra Read is needed in this branch.
                                string value = reader.ReadElementContentAsString();
                                ((Action<string>)handler)(value);
                            }
                            else if (handler is Action<XmlReader>)
                            {
                                using (XmlReader subtree = reader.ReadSubtree())
                                {
                                    // Moves the subtree onto the element itself, so the callback
                                    // sees the start tag first.
                                    subtree.Read();
                                    ((Action<XmlReader>)handler)(subtree);
                                }
                                // Disposing the subtree leaves the outer reader on this element's
                                // last node, so step past it.
                                reader.Read();
                            }
                            else if (handler is XmlDecoder)
                            {
                                using (XmlReader subtree = reader.ReadSubtree())
                                {
                                    // make sure we are on an element
                                    subtree.Read();
                                    // Consumes the start tag so the nested Decode begins on the
                                    // first child and stops at this element's end tag; an empty
                                    // element leaves the subtree at end of input, where Decode
                                    // stops on None.
                                    subtree.ReadStartElement(elementName);
                                    ((XmlDecoder)handler).Decode(subtree);
                                }
                                // Disposing the subtree leaves the outer reader on the end tag,
                                // or on the element itself if it is empty, which this consumes.
                                reader.Read();
                            }
                            else
                            {
                                throw new InvalidOperationException();
                            }
                        }
                        else
                        {
                            // Unmapped elements are passed over together with all their
                            // descendants.
                            reader.Skip();
                        }
                        break;
                    // An end tag means the parent's children are exhausted; consuming it leaves
                    // the caller positioned just after the parent.
                    case XmlNodeType.EndElement:
                        reader.Read();
                        done = true;
                        break;
                    case XmlNodeType.None:
                        done = true;
                        break;
                    // Text, whitespace, comments and other non-element nodes between siblings are
                    // ignored.
                    default:
                        reader.Read();
                        break;
                }
            }
        }
    }
}
