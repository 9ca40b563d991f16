/*
 * Returns a one-element collection holding the name SCHEMA_NAME() reports for the connection, or
 * "dbo" when no string comes back.
 */
using System.Collections.Generic;
using System.Data;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
    sealed class DefaultSchemaQuery : BaseQuery<string>
    {
        public override ICollection<string> Execute(IDbCommand command)
        {
            command.CommandText = "SELECT SCHEMA_NAME()";
            // The `as string` cast turns both a null result and DBNull into null, so either case
            // falls back to "dbo".
            var defaultSchema = (command.ExecuteScalar() as string) ?? "dbo";
            return new[] {defaultSchema};
        }
    }
}
