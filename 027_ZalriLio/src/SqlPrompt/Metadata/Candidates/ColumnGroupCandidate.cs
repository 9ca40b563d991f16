/*
 * Represents several columns as one candidate that completes to a comma-separated column list.
 * Columns are qualified when a subclass forces it, when the caret position is already qualified,
 * or when two columns share a name. The list is wrapped as a SELECT statement and passed through
 * the completer's SQL layout, then the keyword is stripped again and the replaced range is widened
 * to the whole select item.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using log4net;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Logging;

namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    public class ColumnGroupCandidate : CandidateBase
    {
        private static readonly ILog s_Log = LogService.GetLogger(typeof(ColumnGroupCandidate).FullName);

        private readonly IList<IColumnCandidate> m_Columns;

        /// <summary>
        /// Set by subclasses to qualify every column regardless of context.
        /// </summary>
        protected bool m_ForceQualification;

        public ColumnGroupCandidate(IEnumerable<IColumnCandidate> columns)
            : this(columns, null)
        {
        }

        protected ColumnGroupCandidate(IEnumerable<IColumnCandidate> columns, string name)
            : base(name)
        {
            m_Columns = columns.ToList();
        }

        public IEnumerable<IColumnCandidate> Columns => m_Columns;

        public override SqlPromptObjectType ObjectType => SqlPromptObjectType.Column;

        /// <summary>
        /// Joins with a bare comma and no qualifiers, unlike the fragment built in
        /// GetCompletionFragment, which uses ", ".
        /// </summary>
        public override string CompletionText => string.Join(",", Columns.Select(c => c.CompletionText).ToArray());

        private static IEnumerable<string> GetDuplicateNames(IEnumerable<IColumnCandidate> columns)
        {
            return columns.GroupBy(column => column.Name)
                .Where(group => group.Count() > 1)
                .Select(group => group.Key);
        }

        public override IndexedCompletionFragment GetCompletionFragment(
            ICandidateCompleter completer,
            ICompletionContext context)
        {
            var buffer = new StringBuilder();

            // Example: columns a.Id, b.Id and a.Name give the set {Id}, so both Id columns are
            // qualified, while Name is qualified only if requireQualifiers holds.
            var duplicateNameSet = new HashSet<string>(GetDuplicateNames(Columns));

            var requireQualifiers = m_ForceQualification || completer.IsQualified(context.Node);

            foreach (var candidate in Columns)
            {
                if (buffer.Length > 0)
                {
                    buffer.Append(", ");
                }

                string substring;
                // Aliased columns build their own fragment instead of going through
                // CompleteQualifiedColumn.
                if (candidate is IAliasedColumnCandidate)
                {
                    substring = candidate.GetCompletionFragment(completer, context).Fragment;
                }
                else
                {
                    substring = completer.CompleteQualifiedColumn(context.Node, candidate, true,
                                                                  requireQualifiers || duplicateNameSet.Contains(candidate.Name),
                                                                  context.DefaultDatabase);
                }

                buffer.Append(substring);
            }

            string result;

            try
            {
                // The layout call is given a full statement; afterwards the first six characters,
                // the length of "SELECT", are cut off and the rest is left-trimmed.
                buffer.Insert(0, "SELECT ");
                var layoutSql = completer.LayoutSql(buffer.ToString());
                result = layoutSql.Substring(6).TrimStart();

                // Multiline mode makes ^ match at every line start, so indentation is removed from
                // each line of the laid-out list.
                result = Regex.Replace(result, @"^\s+", "", RegexOptions.Multiline);
            }
            catch (Exception ex)
            {
                // Layout failure is logged, stops only in an attached debugger, and falls back to
                // the unformatted list without its "SELECT " prefix.
                s_Log.Error("Could not lay out the column list", ex);
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                // Seven is the length of the inserted "SELECT ", including its trailing space.
                result = buffer.ToString(7, buffer.Length - 7);
            }
            var node = context.Node;
            // Climbs to the ancestor directly under the "itemexp" node, or to the root if there is
            // none, so the replacement covers the whole item rather than just the caret's token.
            while (node.Parent != null && !node.Parent.IsNamed("itemexp")) // the node can have a sibling table alias
            {
                node = node.Parent;
            }

            // When that node starts at 0, the context's start index is used instead.
            return new IndexedCompletionFragment(result, node.Start == 0 ? context.StartIndex : node.Start, context.EndIndex);
        }
    }
}
