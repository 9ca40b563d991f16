namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
    using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    public static class ColumnCandidateExtensions
    {
        /// <summary>
        /// Groups columns by owning table in first-seen order, then by ColumnIndex within each
        /// table.
        /// </summary>
        public static IEnumerable<IColumnCandidate> TableOrdered(this IEnumerable<IColumnCandidate> columns)
        {
            //horrible, but ITableDataType isn't IEquatable
            var owners = new List<ITableDataType>();
            // The owners list grows while it is being enumerated lazily, so a repeated owner is
            // filtered against earlier additions; this makes it linear search, quadratic in
            // distinct owners.
            foreach (var candidate in columns.Select(c => c.TableOwner).Where(o => !owners.Contains(o)))
                owners.Add(candidate);
            Debug.Assert(!owners.Contains(null), "Couldn't sort properly since some columns have null owners :(");

            // The ordering is deferred and keeps referencing owners, so columns is enumerated
            // again when the result is consumed.
            var ordered = columns
                .OrderBy(c => owners.IndexOf(c.TableOwner))
                .ThenBy(c => c.ColumnIndex);

            return ordered;
        }

        /// <summary>
        /// The IColumnCandidate interface is recursive if the instance
        /// is an IScriptedColumnCandidate with an InnerObject that is not null.
        /// This method keeps recursing down InnerObjects until either one is null,
        /// or there are no more IScriptedColumnCandidates to iterate through.
        ///
        /// This will never go into an infinite loop provided you don't generate
        /// cyclical references on creating your IColumnCandidates.
        /// </summary>
        public static IColumnCandidate GetInnerMostColumn(this IColumnCandidate columnCandidate)
        {
            var innerMost = columnCandidate;
            IColumnCandidate obj;
            while ((obj = innerMost) is IScriptedColumnCandidate)
            {
                var innerIndirection = (IScriptedColumnCandidate) obj;
                if (innerIndirection.InnerObject == null)
                    break;
                innerMost = innerIndirection.InnerObject;
            }

            return innerMost;
        }
    }
}
