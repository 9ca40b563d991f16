/*
 * Records full-text indexing changes for columns and tables in a shared FulltextChanges.
 * AddFullTextRemoveAlters compares a source field with its target counterpart, and the other
 * methods queue a field or table directly.
 */
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
namespace ZalriLio.DalbeBex.Engine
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
         // Nothing is queued when every InlineTableObjects flag is set, when any
         // IgnoreFullTextIndexing flag is set, or when the field's inclusion is the same on both
         // sides.
         var inlineFullTextIndexOption = options.AreAllEnabled(Options.InlineTableObjects);
         var ignoreFullTextIndexOption = options.AreAnyEnabled(Options.IgnoreFullTextIndexing);
         var indexStatusNotChanged = f1.IsIncludedInFullTextIndex == targetField.IsIncludedInFullTextIndex;

         if (inlineFullTextIndexOption || ignoreFullTextIndexOption || indexStatusNotChanged)
         {
            return;
         }

         // Only the source field is in the index here, so it is queued for create.
         if (f1.IsIncludedInFullTextIndex)
         {
            m_FulltextChanges.FullTextColumnsToCreate.AddIfNotExists(f1);
            return;
         }

         m_FulltextChanges.FullTextColumnsToDrop.AddIfNotExists(targetField);
         // The field leaves the index, so the target column is dropped. The table is also queued
         // for alter when the column was created inline, the table is not already queued for a
         // full-text drop, and it has a key index.
         if (targetField.IsFullTextFromInlineCreate && !m_FulltextChanges.FullTextViewsAndTablesToDrop.Contains(table) && table.KeyIndexForFullTextIndex != null)
         {
            m_FulltextChanges.FullTextViewsAndTablesToAlter.AddIfNotExists(table);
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
