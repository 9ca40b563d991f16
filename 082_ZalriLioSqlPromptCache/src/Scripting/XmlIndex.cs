/*
 * Builds the text of a primary or secondary XML index without the CREATE keyword, which callers
 * add in front.
 */
using System;
using System.Text;

namespace ZalriLio.SqlPrompt.Cache.Scripting
{
    internal sealed class XmlIndex : Index
    {
        public XmlIndexType XmlIndexType { get; set; }

        public XmlIndex XmlPrimaryIndex { get; set; }

        internal XmlIndex(ViewTable parent, string name)
            : base(parent, name)
        {
        }

        internal override string GetSQL()
        {
            var sb = new StringBuilder();
            // No primary index reference means this index is itself the primary XML index.
            if (XmlPrimaryIndex == null) sb.Append("PRIMARY ");
            sb.Append("XML INDEX [");
            sb.Append(Name.Replace("]", "]]"));
            sb.Append("] ON ");
            sb.Append(Parent.FullyQualifiedName);
            sb.Append(" (");

            foreach (var ic in IndexColumns)
            {
                sb.Append("[");
                sb.Append(ic.Column.Name.Replace("]", "]]"));
                sb.Append("]");
                sb.Append(", ");
            }
            // Removes the final ", " and expects at least one index column.
            sb.Length -= 2;

            sb.Append(")");

            // A secondary index names its primary index and its kind; for PATH the tail reads
            // USING XML INDEX [name] FOR PATH.
            if (XmlPrimaryIndex != null)
            {
                sb.Append(" USING XML INDEX [");
                sb.Append(XmlPrimaryIndex.Name.Replace("]", "]]"));
                sb.Append("] FOR ");
                switch (XmlIndexType)
                {
                    case XmlIndexType.Value:
                        sb.Append("VALUE");
                        break;
                    case XmlIndexType.Path:
                        sb.Append("PATH");
                        break;
                    case XmlIndexType.Property:
                        sb.Append("PROPERTY");
                        break;
                }
            }

            var options = new StringBuilder();
            SqlAddIndexOptions(options);
            // Options are wrapped in WITH ( ) only when the base class added any, after the
            // trailing separator is trimmed.
            if (options.Length != 0)
            {
                options.Length -= 2;
                sb.Append(" WITH (");
                sb.Append(options.ToString());
                sb.Append(")");
            }
            return sb.ToString();
        }
    }
}
