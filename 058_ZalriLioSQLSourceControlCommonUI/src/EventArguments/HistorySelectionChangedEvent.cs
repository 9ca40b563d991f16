/*
 * Event arguments for a changed selection in a revision history, carrying whether the chosen
 * revision touched schema or static data, the revision and its comment. The private constructor
 * means instances come only from the two factories.
 */
using System;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;

namespace ZalriLio.SQLSourceControl.CommonUI.EventArguments
{
    internal sealed class HistorySelectionChangedEvent : EventArgs
    {
        internal readonly bool SchemaChanged;
        internal readonly bool StaticDataChanged;
        internal readonly string Comment;
        internal readonly SourceControlRevision Revision;

        private HistorySelectionChangedEvent(bool schemaChanged, bool staticDataChanged,
            SourceControlRevision revision, string comment)
        {
            Revision = revision;
            Comment = comment;
            SchemaChanged = schemaChanged;
            StaticDataChanged = staticDataChanged;
        }

        internal static HistorySelectionChangedEvent ValidSelection(bool hasSchemaChanges, bool hasDataChanges,
            SourceControlRevision revision, string comment)
            => new HistorySelectionChangedEvent(hasSchemaChanges, hasDataChanges, revision, comment);

        /// <summary>
        /// An invalid selection is encoded as revision 0, an empty comment and both flags false.
        /// </summary>
        internal static HistorySelectionChangedEvent InvalidSelection()
            => new HistorySelectionChangedEvent(false, false, new SourceControlRevision(0), "");
    }
}
