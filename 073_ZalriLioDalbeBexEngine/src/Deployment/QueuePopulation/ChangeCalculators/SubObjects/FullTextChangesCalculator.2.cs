/*
 * Queues full-text changes into the FulltextChanges passed in when a column's membership in a
 * full-text index differs between source and target. It also offers single-item helpers that queue
 * columns, or whole tables and views, for create or drop.
 */
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects
{
    public class FullTextChangesCalculator
    {
        private readonly FulltextChanges m_FulltextChanges;

        public FullTextChangesCalculator(FulltextChanges fulltextChanges)
        {
            m_FulltextChanges = fulltextChanges;
        }

        public void AddFullTextRemoveAlters(Table table, Options options, IField f1, IField targetField)
        {
            // Nothing is queued when every inline-table-objects option is on, or when any
            // full-text ignore option is on.
            if (options.AreAllEnabled(Options.InlineTableObjects) || options.AreAnyEnabled(Options.IgnoreFullTextIndexing))
            {
                return;
            }

            if (f1.IsIncludedInFullTextIndex == targetField.IsIncludedInFullTextIndex)
            {
                return;
            }

            // The flags differ at this point, so exactly one side is included. If the source
            // column is included, it is added; otherwise the target column is removed.
            if (f1.IsIncludedInFullTextIndex)
            {
                m_FulltextChanges.FullTextColumnsToCreate.AddIfNotExists(f1);
            }
            else
            {
                m_FulltextChanges.FullTextColumnsToDrop.AddIfNotExists(targetField);
                // A target column whose full-text came from an inline create also puts the table
                // on the alter list. This is skipped when the table is already queued to drop or
                // has no full-text key index.
                if (targetField.IsFullTextFromInlineCreate && !m_FulltextChanges.FullTextViewsAndTablesToDrop.Contains(table) && table.KeyIndexForFullTextIndex != null)
                {
                    m_FulltextChanges.FullTextViewsAndTablesToAlter.AddIfNotExists(table);
                }
            }
        }

        public void AddCreateForFullText(Table table)
        {
            m_FulltextChanges.FullTextViewsAndTablesToCreate.Add(table);
        }

        public void AddFullTextColumnToDrop(IField field)
        {
            m_FulltextChanges.FullTextColumnsToDrop.AddIfNotExists(field);
        }

        public void AddFullTextColumnToCreate(IField field)
        {
            m_FulltextChanges.FullTextColumnsToCreate.AddIfNotExists(field);
        }

        public void AddDropForFullText(Table targetTable)
        {
            m_FulltextChanges.FullTextViewsAndTablesToDrop.AddIfNotExists(targetTable);
        }
    }
}
