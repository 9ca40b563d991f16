/*
 * Gives rebuilders a narrow view of a TypesChanges, reading and adding fully qualified type names
 * directly in its TypesToRebuild collection, so additions are visible to any other code holding
 * that same TypesChanges.
 */
using System.Linq;
using System;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.Rebuilders
{
    public class TypeRebuilderCollector
    {
        private readonly TypesChanges m_TypesChanges;

        public TypeRebuilderCollector(TypesChanges typesChanges)
        {
            m_TypesChanges = typesChanges;
        }

        public void AddTypeToRebuild(string fullyQualifiedName)
        {
            m_TypesChanges.TypesToRebuild.Add(fullyQualifiedName);
        }

        public bool Contains(string fullyQualifiedTypeName)
        {
            return m_TypesChanges.TypesToRebuild.Contains(fullyQualifiedTypeName);
        }

        public bool IsEmpty()
        {
            return m_TypesChanges.TypesToRebuild.Count == 0;
        }
    }
}
