/*
 * Yields condition strings for a column name, using only the server-database pairs that the
 * predicate accepts.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SqlPrompt.Cache.Filtering
{
  public interface IFilteringConditionsProvider
  {
    IEnumerable<String> GetConditions(Func<ServerDatabasePair, Boolean> filterNeedsToBeConsidered, string columnName);
  }
}
