/*
 * Base for cache population queries: subclasses must implement Execute, and
 * SetLinkedServerQualifier does nothing unless overridden.
 */
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries
{
    internal abstract class BaseQuery<T> : IQuery<T>
    {
        public abstract ICollection<T> Execute(IDbCommand command);

        public virtual void SetLinkedServerQualifier(LinkedServerQualifier qualifier)
        {
        }
    }
}
