/*
 * Holds the options for one comparison run together with a datatype-difference cache that starts
 * empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class ComparisonState
    {
        internal ComparisonState(ObjectModel.Options options)
        {
            Options = options;
            DatatypeCache = new Dictionary<Tuple<DatabaseComparison, Datatype, Datatype>, DatatypeDifference>();
        }

        internal ObjectModel.Options Options { get; }

        /// <summary>
        /// Keyed by the comparison and the source and target datatypes, so a repeated pair can
        /// reuse one DatatypeDifference.
        /// </summary>
        internal Dictionary<Tuple<DatabaseComparison, Datatype, Datatype>, DatatypeDifference> DatatypeCache { get; }
    }
}
