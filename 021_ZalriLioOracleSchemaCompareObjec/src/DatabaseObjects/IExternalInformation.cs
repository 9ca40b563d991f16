/*
 * Declares settable external-access settings: access driver, default directory, access parameters,
 * a string-to-string location map and a reject limit, each tagged ComparisonType.Parent.
 */
using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    public interface IExternalInformation
    {
        [Comparison(ComparisonType.Parent)] string ExternalAccessDriver { get; set; }
        [Comparison(ComparisonType.Parent)] string ExternalDefaultDirectory { get; set; }
        [Comparison(ComparisonType.Parent)] string ExternalAccessParameters { get; set; }
        [Comparison(ComparisonType.Parent)] IDictionary<string, string> ExternalLocations { get; set; }
        /// <summary>
        /// Nullable, so an absent reject limit stays distinct from zero.
        /// </summary>
        [Comparison(ComparisonType.Parent)] decimal? ExternalRejectLimit { get; set; }
    }
}
