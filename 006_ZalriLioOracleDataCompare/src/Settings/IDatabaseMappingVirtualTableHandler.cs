using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Settings
{
  
    /// <summary>
    /// Allows virtual tables to be created based on the difference in database mappings.
    /// </summary>
    public interface IDatabaseMappingVirtualTableHandler
    {
        /// <summary>
        /// Adds the source tables to target.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="target">The target.</param>
        /// <param name="schemaMapping">Mapping of schemas, to add Source tables to</param>
        /// <returns>The modified target.</returns>
        ISchemaCompareDatabase AddSourceTablesToTarget(ISchemaCompareDatabase source, ISchemaCompareDatabase target, IReadOnlyDictionary<string, string> schemaMapping);
    }
}
