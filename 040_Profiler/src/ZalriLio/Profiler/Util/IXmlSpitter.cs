/*
 * Lets an object write itself as XML, either into a writer or as a string.
 */
using System.Xml;

namespace ZalriLio.Profiler.Util {
	public interface IXmlSpitter {
		void ToXml(XmlWriter writer);

		string ToXml();
	}
}
