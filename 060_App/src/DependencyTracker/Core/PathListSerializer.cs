/*
 * Writes a list of strings as sibling elements that each carry their position in an "index"
 * attribute. It reads such elements back into a list ordered by that attribute rather than by
 * document order.
 */
using System;
using System.Collections;
using System.Xml;

namespace DependencyTracker.Core
{
    internal class PathListSerializer
    {
        public static void WriteList(IList list, string elementName, XmlTextWriter writer)
        {
            var i = 0;

            foreach (var o in list)
            {
                writer.WriteStartElement(elementName);
                // Indexes start at 0 and rise by one per item. Each item is cast to string, so a
                // non-string entry throws.
                writer.WriteAttributeString("index", string.Empty + i++);
                writer.WriteString((string)o);
                writer.WriteEndElement();
            }
        }

        public static IList ReadList(string elementName, XmlElement element)
        {
            var arrayList = new ArrayList();

            foreach (XmlNode childNode in element.ChildNodes)
                if (childNode.NodeType == XmlNodeType.Element)
                    if (!(childNode.LocalName != elementName))
                    {
                        var reader = new XmlElementReader((XmlElement)childNode);
                        arrayList.Add(new IndexedValue(Convert.ToInt32(reader["index"]), reader.Value));
                    }

            // Sorting by the index attribute restores list order; for example, elements (index 1,
            // "b") then (index 0, "a") read back as ["a", "b"]. Child elements with any other name
            // are skipped.
            arrayList.Sort();

            var arrayList2 = new ArrayList();

            foreach (IndexedValue item in arrayList) arrayList2.Add(item.value);

            return arrayList2;
        }

        private class IndexedValue : IComparable
        {
            public readonly int index;
            public readonly string value;

            public IndexedValue(int index, string value)
            {
                this.index = index;
                this.value = value;
            }

            public int CompareTo(object o)
            {
                return index - ((IndexedValue)o).index;
            }
        }
    }
}
