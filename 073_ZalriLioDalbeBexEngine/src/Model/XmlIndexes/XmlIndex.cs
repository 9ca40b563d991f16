/*
 * Models an XML index on a table (plain, primary, selective, secondary or secondary selective) and
 * carries it through binary serialization, SQL generation and comparison. Reading from a stream
 * keeps only the names of the primary index and the primary selective path.
 * PatchUpAfterDeserialization2 must run later to turn those names into references via the parent
 * table's Indexes. GetSQL builds the index definition from the index kind, the fields, the primary
 * reference and the selective namespaces and paths. CompareWith yields one difference per
 * mismatch. Clone shares the primary reference and the path and namespace collections with the
 * source index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.Shared.SQL;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Model.XmlIndexes.Selective;

namespace ZalriLio.DalbeBex.Engine.Model.XmlIndexes
{
    /// <summary>
    /// Represents an xml index on a table
    /// </summary>
    public sealed class XmlIndex : Index
    {
        /// <summary>
        /// Start empty so that indexes built by the older-format constructor, or read from a stream
        /// older than 11.1, still enumerate without null checks.
        /// </summary>
        private readonly IEnumerable<SelectiveXmlIndexNamespace> m_SelectiveXmlIndexNamespaces = Enumerable.Empty<SelectiveXmlIndexNamespace>();
        private readonly IEnumerable<ISelectiveXmlIndexPath> m_SelectiveXmlIndexPaths = Enumerable.Empty<ISelectiveXmlIndexPath>();
        /// <summary>
        /// Holds the primary index name only between reading from a stream and
        /// PatchUpAfterDeserialization2, which resolves it and then clears it.
        /// </summary>
        private string m_PrimaryXmlIndexFromSerialization;
        /// <summary>
        /// Name of the primary's selective path, read only from 11.1 streams; it stays null for
        /// older ones, so the patch-up step skips path resolution.
        /// </summary>
        private string m_PrimaryXmlIndexPathFromSerialization;

        /// <summary>
        ///   The type of secondary index.
        /// </summary>
        public SecondaryType SecondaryType { get; internal set; }

        /// <summary>
        ///   A reference to the primary xml index, if this is a secondary one
        /// </summary>
        public XmlIndex XmlPrimaryIndex { get; internal set; }

        /// <summary>
        ///   A reference to the primary xml index selective path, if this is a secondary selective one
        /// </summary>
        public ISelectiveXmlIndexPath XmlPrimarySelectivePath { get; internal set; }

        /// <summary>
        /// The kind of XmlIndex this is.
        /// </summary>
        public XmlIndexType XmlIndexType { get; private set; }

        /// <summary>
        /// The selective XmlIndex paths associated with this XmlIndex
        /// </summary>
        public IEnumerable<ISelectiveXmlIndexPath> SelectiveXmlIndexPaths { get { return m_SelectiveXmlIndexPaths; } }

        /// <summary>
        /// The selective XmlIndex namespaces associated with this XmlIndex
        /// </summary>
        public IEnumerable<SelectiveXmlIndexNamespace> SelectiveXmlIndexNamespaces { get { return m_SelectiveXmlIndexNamespaces; } }

        #region Constructors

        /// <summary>
        /// A selective XML Index
        /// </summary>
        internal XmlIndex(Table parent, string name, bool isSystemNamed, bool caseSensitive, XmlIndexType type, IEnumerable<ISelectiveXmlIndexPath> paths, IEnumerable<SelectiveXmlIndexNamespace> namespaces)
            : base(parent, name, isSystemNamed, caseSensitive)
        {
            // The given sequences are kept as they are, not copied, so later changes by the caller
            // show through this index.
            m_SelectiveXmlIndexPaths = paths;
            m_SelectiveXmlIndexNamespaces = namespaces;
            XmlIndexType = type;
        }

        /// <summary>
        ///   An internal constructor to allow another XmlIndex to be cloned, it's used in the implementation of <see cref="XmlIndex.Clone" />
        /// </summary>
        /// <param name="index">The XmlIndex that should be cloned</param>
        /// <param name="newParent">The Table that the cloned index should belong to</param>
        private XmlIndex(XmlIndex index, Table newParent)
            : base(index, newParent)
        {
            // References are copied as they are, so the clone's XmlPrimaryIndex and collections
            // are the same objects the source index uses.
            XmlIndexType = index.XmlIndexType;
            SecondaryType = index.SecondaryType;
            XmlPrimaryIndex = index.XmlPrimaryIndex;
            XmlPrimarySelectivePath = index.XmlPrimarySelectivePath;
            m_SelectiveXmlIndexPaths = index.SelectiveXmlIndexPaths;
            m_SelectiveXmlIndexNamespaces = index.SelectiveXmlIndexNamespaces;
        }

        /// <summary>
        /// The older format carries only the secondary type and the primary's name. XmlIndexType is
        /// not set here, and the selective collections stay empty.
        /// </summary>
        internal XmlIndex(OldDeserializationInfo info) : base(info)
        {
            // The value read as info.XmlIndexType is stored as the SecondaryType.
            SecondaryType = (SecondaryType) info.XmlIndexType;
            m_PrimaryXmlIndexFromSerialization = info.PrimaryXml;
        }

        /// <summary>
        /// Deserialization
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="version"></param>
        internal XmlIndex(NullableBinaryReader reader, float version)
            : base(reader, version)
        {
            // A per-index format number that Serialize writes as 11.1. Any value below 11.1 ends
            // the read after the primary name, leaving the selective fields at their defaults.
            var tableVersion = reader.ReadSingle();
            SecondaryType = (SecondaryType) reader.ReadInt32();
            // Holds only the name here; PatchUpAfterDeserialization2 resolves it, since the
            // primary index may not have been read yet.
            m_PrimaryXmlIndexFromSerialization = reader.ReadString();

            // New Selective index serialization fields
            if (tableVersion >= 11.1f)
            {
                // The fields from here on must be read in exactly the order Serialize writes them,
                // or every later read is misaligned.
                XmlIndexType = (XmlIndexType)reader.ReadByte();
                var selectiveXmlIndexPathsCount = reader.ReadInt32();
                var selectivePaths = new List<ISelectiveXmlIndexPath>(selectiveXmlIndexPathsCount);
                for (var i = 0; i < selectiveXmlIndexPathsCount; i++)
                {
                    // A type byte before each path chooses its concrete class. An unknown byte
                    // throws and aborts the whole read.
                    var pathType = (SelectiveXmlIndexPathType) reader.ReadByte();
                    ISelectiveXmlIndexPath path;
                    switch (pathType)
                    {
                        case SelectiveXmlIndexPathType.Xquery:
                            path = new SelectiveXmlIndexXqueryPath(reader);
                            break;
                        case SelectiveXmlIndexPathType.Sql:
                            path = new SelectiveXmlIndexSqlValuePath(reader);
                            break;
                        default:
                            throw new ArgumentException(string.Format("Selective xml index path type {0} is unknown", pathType));
                    }
                    // The list holds exactly i items at this point, so inserting at i appends.
                    selectivePaths.Insert(i, path);
                }
                m_SelectiveXmlIndexPaths = selectivePaths;

                var selectiveXmlIndexNamespacesCount = reader.ReadInt32();
                var selectiveNamespaces = new List<SelectiveXmlIndexNamespace>(selectiveXmlIndexNamespacesCount);
                for (var i = 0; i < selectiveXmlIndexNamespacesCount; i++)
                {
                    selectiveNamespaces.Insert(i, new SelectiveXmlIndexNamespace(reader));
                }
                m_SelectiveXmlIndexNamespaces = selectiveNamespaces;
                // Read last, matching the final write in Serialize.
                m_PrimaryXmlIndexPathFromSerialization = reader.ReadString();
            }
        }

        #endregion Constructors

        #region Instance Methods

        /// <summary>
        /// Always writes the 11.1 layout, so the selective block follows the primary name even for
        /// non-selective indexes, where both counts are normally zero.
        /// </summary>
        internal override void Serialize(NullableBinaryWriter writer)
        {
            base.Serialize(writer);
            writer.Write(11.1f);
            writer.Write((Int32)SecondaryType);
            // Writes the fully qualified name, which PatchUpAfterDeserialization2 later looks up
            // in Parent.Indexes.
            writer.Write(XmlPrimaryIndex == null ? null : XmlPrimaryIndex.FullyQualifiedName);

            writer.Write((byte)XmlIndexType);
            // The count is written first so the reader knows how many typed paths follow.
            var selectiveXmlIndexPathsCount = SelectiveXmlIndexPaths.Count();
            writer.Write(selectiveXmlIndexPathsCount);
            for (var i = 0; i < selectiveXmlIndexPathsCount; i++)
            {
                var path = SelectiveXmlIndexPaths.ElementAt(i);
                // The type byte has to come before the path's own data, because the reader uses it
                // to pick which constructor reads that data.
                if(path is SelectiveXmlIndexSqlValuePath)
                {
                    writer.Write((byte)SelectiveXmlIndexPathType.Sql);
                }
                else if (path is SelectiveXmlIndexXqueryPath)
                {
                    writer.Write((byte)SelectiveXmlIndexPathType.Xquery);
                }
                else
                {
                    throw new ArgumentException(string.Format("Selective xml index path type {0} is unknown", path.GetType()));
                }
                path.Serialize(writer);
            }

            var selectiveNamespaceCount = SelectiveXmlIndexNamespaces.Count();
            writer.Write(selectiveNamespaceCount);
            for (var i = 0; i < selectiveNamespaceCount; i++)
            {
                SelectiveXmlIndexNamespaces.ElementAt(i).Serialize(writer);
            }

            // Only the path name is stored; after reading, SetPrimarySelectivePath finds it again
            // among the primary index's paths.
            writer.Write(XmlPrimarySelectivePath == null ? null : XmlPrimarySelectivePath.PathName);
        }

        /// <summary>
        /// Second patch-up step. It expects the primary index to be reachable through
        /// Parent.Indexes under its stored name.
        /// </summary>
        internal override void PatchUpAfterDeserialization2()
        {
            base.PatchUpAfterDeserialization2();
            // The "as" cast yields null if the index found under that name is not an XmlIndex.
            XmlPrimaryIndex = Parent.Indexes[m_PrimaryXmlIndexFromSerialization] as XmlIndex;

            if(m_PrimaryXmlIndexPathFromSerialization != null)
            {
                // This must follow the assignment above, because SetPrimarySelectivePath reads
                // XmlPrimaryIndex.
                SetPrimarySelectivePath(m_PrimaryXmlIndexPathFromSerialization);
                m_PrimaryXmlIndexPathFromSerialization = null;
            }

            // Both temporary names are cleared once resolved, so a repeated call cannot reuse a
            // stale name.
            m_PrimaryXmlIndexFromSerialization = null;
        }

        /// <summary>
        ///   For a secondary type of xml index, sets the xml index path corresponding to the specified name. This is done after deserialization
        /// </summary>
        /// <param name="pathName">The name of the path to set</param>
        public void SetPrimarySelectivePath(string pathName)
        {
            // With no primary index, or a primary with no paths, this does nothing and leaves
            // XmlPrimarySelectivePath unchanged.
            if (XmlPrimaryIndex != null && XmlPrimaryIndex.SelectiveXmlIndexPaths != null)
            {
                // Single throws when no path, or more than one path, has the name. The match is an
                // exact, case-sensitive string comparison.
                XmlPrimarySelectivePath = XmlPrimaryIndex.SelectiveXmlIndexPaths.Single(x=>x.PathName == pathName);
            }
        }

        /// <summary>
        /// XML indexes report incremental statistics as unsupported, whatever the options or
        /// target.
        /// </summary>
        internal override bool IsIncrementalStatisticSupported(Options options, IFeatureChecker targetFeatures)
        {
            return false;
        }

        /// <summary>
        ///   A string of SQL that can be run to recreate this index
        /// </summary>
        /// <param name="options">Options controlling the construction of the SQL</param>
        /// <returns>The SQL</returns>
        /// <param name="includeConstraintNames">Whether or not to specify a name for the index in the SQL</param>
        /// <param name="supressedParentName">If specified, the index SQL will not include its parent name, but this name instead. Used for construction of temp tables</param>
        /// <param name="temporaryConstraintPrefix">to prefix indexes constraint name with to avoid name conflicts</param>
        internal override string GetSQL(Options options, bool includeConstraintNames, string supressedParentName,
            IFeatureChecker targetFeatures, string temporaryConstraintPrefix = null)
        {
            // The text starts at the index-kind keyword, for example "XML INDEX <name> ON <table>
            // (<col>) USING XML INDEX <primary> FOR PATH" for a path secondary, followed by any
            // WITH options.
            var sb = new StringBuilder();

            if (XmlIndexType == XmlIndexType.Primary)
            {
                // CREATE PRIMARY XML INDEX [PrimaryXmlIndex] ON [dbo].[bugXml]([XmlContent]) [WITH options]
                sb.Append("PRIMARY ");
            }
            else if (XmlIndexType == XmlIndexType.Selective)
            {
                sb.Append("SELECTIVE ");
            }
            sb.Append("XML INDEX ");

            // Before qualification, the name goes through GetTemporaryNameWithHash together with
            // temporaryConstraintPrefix, so temporary copies can get distinct names.
            sb.AppendLine(GetQualifiedName(TemporaryObjectNameCreator.GetTemporaryNameWithHash(temporaryConstraintPrefix, Name)));
            sb.Append("ON ");
            if (supressedParentName == null)
            {
                sb.Append(Parent.FullyQualifiedName);
            }
            else
            {
                sb.Append(supressedParentName);
            }
            sb.Append(" (");
            foreach (IndexField field in Fields)
            {
                sb.Append(field.Field.QualifiedName);
                sb.Append(", ");
            }
            // Removes the separator after the last field. For fields a and b, "a, b, " becomes "a,
            // b".
            sb.Length -= 2;
            sb.AppendLine(")");

            // Both secondary kinds name their primary, so XmlPrimaryIndex must be set for them at
            // this point.
            if (XmlIndexType == XmlIndexType.Secondary || XmlIndexType == XmlIndexType.SecondarySelective)
            {
                sb.Append("USING XML INDEX ");
                sb.AppendLine(XmlPrimaryIndex.QualifiedName);
                sb.Append("FOR ");

                // A secondary selective index names one of the primary's selective paths in
                // parentheses instead of VALUE, PATH or PROPERTY.
                if (XmlIndexType == XmlIndexType.SecondarySelective)
                {
                    sb.AppendLine("(");
                    sb.AppendLine(XmlPrimarySelectivePath.PathName);
                    sb.AppendLine(")");
                }
                else
                {
                    // A SecondaryType outside these three cases adds nothing after FOR.
                    switch (SecondaryType)
                    {
                        case SecondaryType.Value:
                            sb.Append("VALUE");
                            break;
                        case SecondaryType.Path:
                            sb.Append("PATH");
                            break;
                        case SecondaryType.Property:
                            sb.Append("PROPERTY");
                            break;
                    }
                }

                sb.AppendLine();
            }

            // Only a selective index lists its own namespaces and paths. The namespace clause is
            // left out when there are no namespaces.
            if (XmlIndexType == XmlIndexType.Selective)
            {
                // [WITH XMLNAMESPACES (URI AS prefix [, ...]) ]
                if (SelectiveXmlIndexNamespaces.Any())
                {
                    sb.AppendLine("WITH XMLNAMESPACES (");
                    // Entries are joined by a comma and a newline, so two namespaces produce two
                    // lines with a comma ending the first.
                    sb.AppendLine(string.Join("," + Environment.NewLine,
                                              SelectiveXmlIndexNamespaces.Select(GetSql).ToArray()));
                    sb.AppendLine(")");
                }

                sb.AppendLine("FOR (");
                sb.AppendLine(string.Join("," + Environment.NewLine,
                                          SelectiveXmlIndexPaths.Select(x => x.GetSql()).ToArray()));
                sb.AppendLine(")");
            }
            // The base class collects the option strings, and AppendWithClause adds them as a WITH
            // clause.
            var optionsList = new List<string>();
            SqlAddIndexOptions(optionsList, options, targetFeatures);
            AppendWithClause(sb, optionsList);
            return sb.ToString();
        }

        /// <summary>
        /// A namespace with a null or empty prefix becomes "DEFAULT 'uri'". Any other prefix
        /// becomes "'uri' AS [prefix]", with the URI quoted as a SQL string and the prefix in
        /// brackets.
        /// </summary>
        private string GetSql(SelectiveXmlIndexNamespace sxin)
        {
            if (string.IsNullOrEmpty(sxin.Prefix))
            {
                return string.Format("DEFAULT {0}", SqlScriptsHelper.SQLString(sxin.Uri));
            }
            else
            {
                return string.Format("{0} AS {1}", SqlScriptsHelper.SQLString(sxin.Uri), Utils.EncloseInSquareBrackets(sxin.Prefix));
            }
        }

        /// <summary>
        /// A lazy iterator, so no comparison runs until the caller enumerates it. A target that is
        /// null or not an XmlIndex yields one difference and stops.
        /// </summary>
        internal override IEnumerable<EqualityDifference> CompareWith(Index obj, ComparisonContext context)
        {
            var target = obj as XmlIndex;
            Options options = context.Options;

            if (target == null)
            {
                yield return this.Difference("Index is null", this, null);
                yield break;
            }
            foreach (EqualityDifference difference in base.CompareWith(target, context))
            {
                yield return difference.AddContext(this, target);
            }

            if(XmlIndexType != target.XmlIndexType)
            {
                yield return this.Difference("XML index type", XmlIndexType.ToString(), target.XmlIndexType.ToString());
            }

            if(SecondaryType != target.SecondaryType)
            {
                yield return this.Difference("Secondary type", SecondaryType.ToString(), target.SecondaryType.ToString());
            }

            // When both sides have a primary index, the primaries are compared in full. When only
            // one side has one, a single difference is reported.
            if(XmlPrimaryIndex != null && target.XmlPrimaryIndex != null)
            {
                foreach (EqualityDifference difference in XmlPrimaryIndex.CompareWith(target.XmlPrimaryIndex, context))
                {
                    yield return difference.AddContext(this, target);
                }
            }
            else if(XmlPrimaryIndex != null || target.XmlPrimaryIndex != null)
            {
                yield return this.Difference("XML primary index", XmlPrimaryIndex, target.XmlPrimaryIndex);
            }

            // The primary selective path is compared only for secondary selective indexes; other
            // kinds ignore it.
            if(XmlIndexType == XmlIndexType.SecondarySelective)
            {
                if(XmlPrimarySelectivePath != null && target.XmlPrimarySelectivePath != null)
                {
                    foreach (EqualityDifference difference in XmlPrimarySelectivePath.CompareWith(target.XmlPrimarySelectivePath, context))
                    {
                        yield return difference.AddContext(this, target);
                    }
                }
                else if(XmlPrimarySelectivePath != null || target.XmlPrimarySelectivePath != null)
                {
                    yield return this.Difference("XML primary selective path", XmlPrimarySelectivePath == null ? (string)null : XmlPrimarySelectivePath.PathName, target.XmlPrimarySelectivePath == null ? (string)null : target.XmlPrimarySelectivePath.PathName);
                }
            }

            if(XmlIndexType == XmlIndexType.Selective || XmlIndexType == XmlIndexType.SecondarySelective)
            {
                // Paths are matched by PathId. Namespaces are matched by prefix, with a null
                // prefix treated as "", so two default namespaces pair up.
                foreach (var difference in ListComparisonUtils.CompareLists(SelectiveXmlIndexPaths, target.SelectiveXmlIndexPaths, x=>x.PathId, "Selective XML index path", context))
                {
                    yield return difference.AddContext(this, target);
                }
                foreach (var difference in ListComparisonUtils.CompareLists(SelectiveXmlIndexNamespaces, target.SelectiveXmlIndexNamespaces, x=>x.Prefix??"", "Selective XML index namespace", context))
                {
                    yield return difference.AddContext(this, target);
                }
            }
        }

        /// <summary>
        /// Builds the clone through the private copy constructor, which keeps the same primary
        /// reference and collections.
        /// </summary>
        internal override Index Clone(Table newParent)
        {
            return new XmlIndex(this, newParent);
        }

        #endregion Instance Methods
    }
}
