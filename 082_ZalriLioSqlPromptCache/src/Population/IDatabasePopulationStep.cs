/*
 * A named population unit that runs against an IDbCommand and returns a long.
 */
using System.Data;

namespace ZalriLio.SqlPrompt.Cache.Population
{
  internal interface IDatabasePopulationStep
  {
    string Name { get; }
    long Populate(IDbCommand command);
  }
}
