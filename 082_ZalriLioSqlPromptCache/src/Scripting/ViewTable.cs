/*
 * Base class shared by tables and views: it holds the object id, the columns, the indexes, the
 * extended properties and the full-text settings, and it writes the full-text part of their
 * scripts. FullTextSQL writes the table-level full-text index, then asks each full-text-indexed
 * column for its own statement. TableFullTextSQL picks the key index from Indexes. It uses the
 * sp_fulltext_table procedure for Sql2000 and earlier and CREATE FULLTEXT INDEX for later servers.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ZalriLio.SqlPrompt.Cache.Scripting
{
    internal class ViewTable : SchemaObjectWithAuthorization
    {
        /// <summary>
        /// The lists start empty so the scripting loops in Table and View can run without null
        /// checks.
        /// </summary>
        public ViewTable(ZalriLio.SqlPrompt.Metadata.ServerVersion serverVersion, string schema, string name,
                         int objectId)
            : base(serverVersion, schema, name)
        {
            ObjectId = objectId;
            Columns = new List<Column>();
            Indexes = new List<Index>();
            ExtendedProperties = new List<ExtendedProperty>();
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public int ObjectId { get; private set; }

        public List<Column> Columns { get; internal set; }

        public List<Index> Indexes { get; internal set; }

        public List<ExtendedProperty> ExtendedProperties { get; internal set; }

        /// <summary>
        /// Gates all full-text output; when false, FullTextSQL returns an empty string.
        /// </summary>
        public bool FullTextIndexed { get; internal set; }

        /// <summary>
        /// Only Off and Manual add a CHANGE_TRACKING option; any other value adds nothing.
        /// </summary>
        public FullTextChangeTracking FullTextChangeTracking { get; internal set; }

        /// <summary>
        /// Read only for Sql2008 and later servers: None gives STOPLIST OFF, UserDefined uses
        /// FullTextStoplistName, and other values add nothing.
        /// </summary>
        public FullTextStoplistType FullTextStoplistType { get; internal set; }
        public string FullTextStoplistName { get; internal set; }
        public string FullTextCatalogName { get; internal set; }

        /// <summary>
        /// Column statements are still appended when the table-level statement comes back empty
        /// because no key index was found.
        /// </summary>
        internal string FullTextSQL()
        {
            var sb = new StringBuilder();
            if (FullTextIndexed)
            {
                sb.Append(TableFullTextSQL());
                foreach (var column in Columns)
                {
                    if (column.FullTextIndexed)
                    {
                        sb.Append(column.FullTextSQL());
                    }
                }
            }
            return sb.ToString();
        }

        internal string TableFullTextSQL()
        {
            var sb = new StringBuilder();
            var options = new StringBuilder();

            RelationalIndex index = null;
            // If several relational indexes are marked FullTextKey, the last one in the list wins;
            // non-relational indexes are ignored.
            foreach (var i in Indexes)
            {
                var theIndex = i as RelationalIndex;
                if (theIndex != null)
                {
                    if (theIndex.FullTextKey)
                    {
                        index = theIndex;
                    }
                }
            }
            if (index != null)
            {
                // Sql2000 and earlier get the sp_fulltext_table call with the catalog and key
                // index names; the options below apply only to the CREATE FULLTEXT INDEX form.
                if (ServerVersion <= ZalriLio.SqlPrompt.Metadata.ServerVersion.Sql2000)
                {
                    sb.Append("EXEC sp_fulltext_table N'");
                    sb.Append(FullyQualifiedName);
                    sb.Append("', 'create', N'");
                    sb.Append(ZalriLio.SqlPrompt.Metadata.Utils.IdentifierNameUtils.ForceEscapeName(FullTextCatalogName));
                    sb.Append("', N'");
                    sb.Append(index.Name);
                    sb.Append("'");
                }
                else
                {
                    sb.Append("CREATE FULLTEXT INDEX ON ");
                    sb.Append(FullyQualifiedName);
                    sb.Append(" KEY INDEX ");
                    sb.Append(ZalriLio.SqlPrompt.Metadata.Utils.IdentifierNameUtils.ForceEscapeName(index.Name));
                    sb.Append(" ON ");
                    sb.Append(ZalriLio.SqlPrompt.Metadata.Utils.IdentifierNameUtils.ForceEscapeName(FullTextCatalogName));
                    sb.Append(" ");

                    switch (FullTextChangeTracking)
                    {
                        case FullTextChangeTracking.Off:
                            options.Append("CHANGE_TRACKING OFF, ");
                            break;
                        case FullTextChangeTracking.Manual:
                            options.Append("CHANGE_TRACKING MANUAL, ");
                            break;
                    }

                    if (ServerVersion >= ZalriLio.SqlPrompt.Metadata.ServerVersion.Sql2008)
                    {
                        switch (FullTextStoplistType)
                        {
                            case FullTextStoplistType.None:
                                options.Append("STOPLIST OFF, ");
                                break;
                            case FullTextStoplistType.UserDefined:
                                options.Append("STOPLIST ");
                                options.Append(ZalriLio.SqlPrompt.Metadata.Utils.IdentifierNameUtils.ForceEscapeName(FullTextStoplistName));
                                options.Append(", ");
                                break;
                        }
                    }
                    if (options.Length > 0)
                    {
                        // Removes the trailing ", " after the last option; for example, Manual
                        // tracking with no stoplist option gives WITH CHANGE_TRACKING MANUAL.
                        options.Length -= 2;
                        sb.Append(" WITH ");
                        sb.Append(options.ToString());
                    }

                }
                // Both forms end with a line break and GO; with no key index, nothing at all is
                // returned.
                sb.AppendLine();
                sb.AppendLine("GO");
            }
            return sb.ToString();
        }
    }
}
