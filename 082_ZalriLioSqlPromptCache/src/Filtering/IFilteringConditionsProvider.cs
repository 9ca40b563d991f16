using System;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SqlPrompt.Cache.Filtering
{
  public interface IFilteringConditionsProvider
  {
    /// <summary>
    /// Yields SQL conditions on columnName for the filter settings that the predicate accepts.
    /// </summary>
    IEnumerable<String> GetConditions(Func<DatabaseFilterSettings, Boolean> filterNeedsToBeConsidered, string columnName);
  }
}
