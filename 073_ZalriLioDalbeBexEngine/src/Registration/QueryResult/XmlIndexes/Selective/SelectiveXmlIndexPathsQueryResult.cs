/*
 * Turns each row of a selective XML index paths result set into a read-only object describing one
 * indexed path. The object holds the index, the path id, name and XQuery text, the XQuery type and
 * length, and the SQL type settings. Only the static factory can fill an instance, since the
 * constructor and every setter are private.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult.XmlIndexes.Selective
{
    public class SelectiveXmlIndexPathsQueryResult
    {
        private SelectiveXmlIndexPathsQueryResult() { }
        public bool IsSingleton { get; private set; }
        public int Scale { get; private set; }
        public int Precision { get; private set; }
        public int DefinedLength { get; private set; }
        public string SqlType { get; private set; }
        public bool IsNodeHint { get; private set; }
        public int XqueryMaxLength { get; private set; }
        public string XqueryTypeDescription { get; private set; }
        public string Path { get; private set; }
        public string PathName { get; private set; }
        /// <summary>
        /// Kept as the raw byte read from path_type; no named mapping of its values is applied
        /// here.
        /// </summary>
        public byte PathType { get; private set; }
        public int PathId { get; private set; }
        public string IndexName { get; private set; }

        internal static IEnumerable<SelectiveXmlIndexPathsQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            // Several properties differ from their column names: SqlType comes from
            // sql_type_description, DefinedLength from sql_type_max_length, and Precision and
            // Scale from the sql_type_ columns, while XqueryMaxLength holds the XQuery-side
            // length. Anyone renaming either side has to keep these pairs in step.
            return QueryResult.CreateFrom(status, resultSet, r => new SelectiveXmlIndexPathsQueryResult
                                                                      {
                                                                          IndexName = r.GetSafeValue<string>("index_name"),
                                                                          PathId = r.GetSafeValue<int>("path_id"),
                                                                          PathName = r.GetSafeValue<string>("path_name"),
                                                                          Path = r.GetSafeValue<string>("path"),
                                                                          PathType = r.GetSafeValue<byte>("path_type"),
                                                                          XqueryTypeDescription = r.GetSafeValue<string>("xquery_type_description"),
                                                                          XqueryMaxLength = r.GetSafeValue<int>("xquery_max_length"),
                                                                          IsNodeHint = r.GetSafeValue<bool>("is_node_hint"),
                                                                          SqlType = r.GetSafeValue<string>("sql_type_description"),
                                                                          DefinedLength = r.GetSafeValue<int>("sql_type_max_length"),
                                                                          Precision = r.GetSafeValue<int>("sql_type_precision"),
                                                                          Scale = r.GetSafeValue<int>("sql_type_scale"),
                                                                          IsSingleton = r.GetSafeValue<bool>("is_singleton")
                                                                      });
        }
    }
}
