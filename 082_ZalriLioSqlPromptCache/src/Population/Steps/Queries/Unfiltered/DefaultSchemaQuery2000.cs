/*
 * Returns the fixed collection {"dbo"} without setting or running the command.
 */
using System.Collections.Generic;
using System.Data;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
    sealed class DefaultSchemaQuery2000 : BaseQuery<string>
    {
        public override ICollection<string> Execute(IDbCommand command)
        {
            return new[] {"dbo"};
        }
    }
}
