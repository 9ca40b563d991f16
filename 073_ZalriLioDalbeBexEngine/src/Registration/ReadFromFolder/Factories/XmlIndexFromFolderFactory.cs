/*
 * Builds the engine's XmlIndex model from a parsed create-or-alter statement whose index options
 * are XML index options. The parser's index kind is mapped to primary, secondary or selective. A
 * secondary index is linked to its named primary index already registered on the object and given
 * its subtype. The single XML column is then attached. The filegroup falls back to a default when
 * no table is supplied. Case sensitivity and that default are fixed for each factory instance.
 */
using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.XmlIndexes;
using ZalriLio.DalbeBex.Engine.Model.XmlIndexes.Selective;
using XmlIndex = ZalriLio.DalbeBex.Engine.Model.XmlIndexes.XmlIndex;
using XmlIndexType = ZalriLio.DalbeBex.Engine.Model.XmlIndexes.XmlIndexType;
using XmlIndexOptions = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.XmlIndex;
using XmlIndexOptionsType = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.XmlIndexType;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
    internal sealed class XmlIndexFromFolderFactory
    {
        private readonly bool m_CaseSensitive;
        private readonly string m_DefaultFilegroup;

        public XmlIndexFromFolderFactory(bool caseSensitive, string defaultFilegroup)
        {
            m_CaseSensitive = caseSensitive;
            m_DefaultFilegroup = defaultFilegroup;
        }

        /// <summary>
        /// iidxAst must be XML index options and vtsc must be a Table, since both explicit casts
        /// throw InvalidCastException otherwise.
        /// </summary>
        public XmlIndex CreateXmlIndex(CreateOrAlterStatement casAst, ViewTableSuperClass vtsc, IIndexOptions iidxAst, Fields vtscFields, Table table)
        {
            string name = casAst.NewObjectNode.Object;
            var xmlOptions = (XmlIndexOptions)iidxAst;

            // Primary is the fallback for any kind not listed below. The plain and the three typed
            // secondary kinds all map to Secondary, and their subtype is set later.
            XmlIndexType xmlIndexType = XmlIndexType.Primary;
            switch (xmlOptions.IndexType)
            {
                case XmlIndexOptionsType.Primary:
            {
                xmlIndexType = XmlIndexType.Primary;
                break;
            }

                case XmlIndexOptionsType.Secondary:
                case XmlIndexOptionsType.SecondaryForValue:
                case XmlIndexOptionsType.SecondaryForPath:
                case XmlIndexOptionsType.SecondaryForProperty:
            {
                xmlIndexType = XmlIndexType.Secondary;
                break;
            }

                case XmlIndexOptionsType.SecondarySelective:
            {
                xmlIndexType = XmlIndexType.SecondarySelective;
                break;
            }
            }
            // Selective paths and namespaces start empty. The third constructor argument is true
            // only when the statement has no object name.
            var selectiveXmlIndexPaths = Enumerable.Empty<ISelectiveXmlIndexPath>();
            var selectiveXmlIndexNamespaces = Enumerable.Empty<SelectiveXmlIndexNamespace>();
            var index = new XmlIndex((Table)vtsc, name, name == null, m_CaseSensitive, xmlIndexType, selectiveXmlIndexPaths, selectiveXmlIndexNamespaces);
            if (!xmlOptions.IsPrimary)
            {
                // The primary is looked up by name among the indexes on vtsc. If the lookup gives
                // null or something other than an XmlIndex, the secondary index is still returned,
                // but with no primary link, no subtype and no selective path.
                var primaryIndex = vtsc.Indexes[xmlOptions.PrimaryIndex] as XmlIndex;
                if (primaryIndex != null)
                {
                    index.XmlPrimaryIndex = primaryIndex;
                    // Plain Secondary gets no subtype. SecondarySelective records the path name
                    // from the options instead of a subtype.
                    switch (xmlOptions.IndexType)
                    {
                        case XmlIndexOptionsType.SecondaryForValue:
                            index.SecondaryType = SecondaryType.Value;
                            break;

                        case XmlIndexOptionsType.SecondaryForPath:
                            index.SecondaryType = SecondaryType.Path;
                            break;

                        case XmlIndexOptionsType.SecondaryForProperty:
                            index.SecondaryType = SecondaryType.Property;
                            break;

                        case XmlIndexOptionsType.SecondarySelective:
                            index.SetPrimarySelectivePath(xmlOptions.SecondaryPathName);
                            break;
                    }
                }
            }

            // The column is added only when it is named and vtscFields returns a field for it;
            // otherwise the index is returned with no fields.
            if (!string.IsNullOrEmpty(xmlOptions.IndexColumn))
            {
                IField field = vtscFields[xmlOptions.IndexColumn];
                if (field != null)
                {
                    index.Fields.Add(new IndexField(field));
                }
            }

            // Without a table, the factory's default filegroup is used.
            index.FileGroupOrPartitionScheme = (table != null ? table.FileGroup : m_DefaultFilegroup);

            return index;
        }
    }
}
