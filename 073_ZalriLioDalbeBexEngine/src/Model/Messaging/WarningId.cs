/*
 * Each const is compiled into the calling code as its literal string, so changing a value needs
 * every dependent assembly rebuilt. The string value, not the field name, is what is carried, and
 * for NoTransactionsAndNoBackups the two differ by a trailing s.
 */
namespace ZalriLio.DalbeBex.Engine.Model.Messaging {
    public static class WarningId {
        public const string NoTransactionsAndNoBackups = "NoTransactionsAndNoBackup";
        public const string SelectiveXmlIndexesNotSupported = "SelectiveXmlIndexesNotSupported";
        public const string ObjectsMayDependOnFullTextIndex = "ObjectsMayDependOnFullTextIndex";
        public const string IncludedColumnsOnIndexesNotSupported = "IncludedColumnsOnIndexesNotSupported";
        public const string DynamicDataMaskingNotSupported = "DynamicDataMaskingNotSupported";
        public const string TargetUnsupportedTemporalTables = "TargetUnsupportedTemporalTables";
        public const string RetentionPeriodDataLoss = "RetentionPeriodDataLoss";
        public const string TargetUnsupportedTemporalHistoryRetentionPeriods = "TargetUnsupportedTemporalHistoryRetentionPeriods";
        public const string TargetUnsupportedGraphTables = "TargetUnsupportedGraphTables";
    }
}
