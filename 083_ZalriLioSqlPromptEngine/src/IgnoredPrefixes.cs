using System.Xml;

namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// Prefixes of object names that are ignored, e.g. when aliases are made from names; the
    /// default list is empty.
    /// </summary>
    public sealed class IgnoredPrefixes : AbstractOptionWordList
    {
        public IgnoredPrefixes()
        {
        }

        public IgnoredPrefixes(XmlReader reader)
            : base(reader)
        {
        }

        protected override string ListElementName { get { return "IgnoredPrefixes"; } }
        protected override string WordElementName { get { return "Prefix"; } }
        protected override string[] Defaults { get { return new string[0]; } }
    }
}
