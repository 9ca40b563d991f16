using System.Collections.Generic;
using System.Linq;

using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.Helpers
{
    /// <summary>
    /// Contains methods that improve the accurency of well-known, and documented bugs in triggers' dependencies
    /// </summary>
    /// <remarks>
    /// Currently there are two bugs that this class attempts to handle:
    ///     The first: 
    ///         "Triggers and table depend on private synonyms even if they don't":
    ///         Triggers that depend on table objects which are refered from non public synonyms have wrong dependencies. 
    ///         Both the trigger and the non-public synonym will be set as dependents of the table, even if the trigger 
    ///         if only pointing to the public synonym (and not the non-public one). 
    ///         
    /// The second: "STRINGS: Compare doesn't consider triggers as dependents of tables"
    /// At the moment, there is a significant amount of time spent on altering tables 
    /// Presumably due to the additional dependencies as introduced by the first.
    /// The following methods aim to avoid slow-downs as mentioned on the second.
    /// </remarks>
    public class TriggerDependencyHelper
    {
        private readonly IEnumerable<ISynonym> m_Synonyms;
        private readonly IEnumerable<IPublicSynonym> m_PublicSynonyms;
        public TriggerDependencyHelper(IEnumerable<ISynonym> synonyms, IEnumerable<IPublicSynonym> publicSynonyms)
        {
            m_Synonyms = synonyms;
            m_PublicSynonyms = publicSynonyms;
        }
        public TriggerDependencyHelper(IEnumerable<IPublicSynonym> publicSynonyms)
        {
            m_PublicSynonyms = publicSynonyms;
        }

        /// <summary>
        /// Returns the non-public synonym on this table whose name appears in the trigger text.
        /// Public synonyms are checked only when no non-public synonym targets the table, and null
        /// means no match was found.
        /// </summary>
        public ISchemaObject GetCorrectReferencedObject(ITable table, ITrigger trigger)
        {
            // This needs the two-argument constructor; with the other one m_Synonyms is null.
            var dependentSynonyms = (
                                        from synonym in m_Synonyms
                                        where StringUtils.CompareFourStrings(table.Name, synonym.TargetName, table.Schema, synonym.TargetSchema)
                                        select synonym
                                    ).ToArray();

            if (!dependentSynonyms.Any())
            {
                // the table doesn't belong to any non public synonym.
                return GetDependentPublicSynonym(table, trigger);
            }

            // see which synonym the trigger is pointing at.
            var dependentSynonymPointedByTrigger = dependentSynonyms.FirstOrDefault
                (
                    x => StringUtils.TextContainExpectedString(trigger.Text, x.Name)
                );

            return dependentSynonymPointedByTrigger;
        }

        public ISchemaObject GetDependentPublicSynonym(ITable table, ITrigger trigger)
        {
            var dependentSynonyms = (from synonym in m_PublicSynonyms
                            where StringUtils.CompareFourStrings(table.Name, synonym.TargetName, table.Schema, synonym.TargetSchema)
                            select synonym).ToArray();

            // see which synonym the trigger is pointing at.
            var dependentSynonymPointedByTrigger = dependentSynonyms.FirstOrDefault
                (
                    x => StringUtils.TextContainExpectedString(trigger.Text, x.Name)
                );

            return dependentSynonymPointedByTrigger;
        }
    }

}
