/*
 * Deployment message of enhancement severity listing columns that were mapped automatically. It
 * holds the constructor's list by reference, without copying it. Text is rebuilt from that list on
 * every read, so removals made through RemoveField appear in later Text values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.Shared.ComparisonInterfaces.TSql;
using JetBrains.Annotations;
using ZalriLio.Shared.Utils;

namespace ZalriLio.DalbeBex.Engine
{
    public sealed class FieldMappingBestMatchMessage : IDeploymentMessage
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public FieldMappingBestMatchMessage([NotNull] IDatabaseObject dbobject, [NotNull] List<DalbeBexFieldMapping> bestMatchedFieldMappings)
        {
            DatabaseObject = dbobject;
            m_BestMatchedFieldMappings = bestMatchedFieldMappings;
        }

        public string Title { get; } = "Columns were mapped automatically";

        public string Text { get { return GetText(m_BestMatchedFieldMappings); } }

        private static string GetText(List<DalbeBexFieldMapping> bestMatchedFieldMappings)
        {
            string ret = "The following columns were automatically mapped:";
            // Each mapping adds a line of the form "Obj1 full name -> Obj2 full name". An empty
            // list leaves only the heading line.
            bestMatchedFieldMappings.ForEach(m => ret += Environment.NewLine + string.Format("{0} -> {1}", m.Obj1.FullyQualifiedName, m.Obj2.FullyQualifiedName));
            return ret;
        }

        public void RemoveField(string[] fieldNames)
        {
            // fieldNames[0] is matched against Obj1's name and fieldNames[1] against Obj2's, so
            // the array needs at least two entries. Mappings with either side null are never
            // removed.
            m_BestMatchedFieldMappings.RemoveAll(x => x.Obj1 != null && x.Obj2 != null &&
                x.Obj1.Name == fieldNames[0] && x.Obj2.Name == fieldNames[1]);
        }

        public bool HasAnyFields
        {
            get { return m_BestMatchedFieldMappings.Any(); }
        }

        public string MessageTypeID { get; } = "FieldMappingBestMatch";

        public ITSqlObject DatabaseObject { get; }
        public WarningSeverity WarningSeverity => WarningSeverity.Enhancement;
        public string HelpURL { get; }

        private readonly List<DalbeBexFieldMapping> m_BestMatchedFieldMappings;
    }
}
