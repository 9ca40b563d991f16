/*
 * Builds the COMMENT ON statements that bring the target's comments on a view and on its columns
 * up to the source's text. GetSql reads the view difference held by the base class. It emits at
 * most one table-level statement and one statement per qualifying column. Every comment passes
 * through QuoteComment before it is placed inside a single-quoted literal.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    internal class ModifyCommentsAction : ModifyAction<IView, ViewDifference>
    {
        public ModifyCommentsAction(ViewDifference viewDifference, SyncScriptInformation scriptInfo)
            : base(viewDifference, scriptInfo) {}

        public override ActionType ActionType
        {
            get { return ActionType.ModifyComments; }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification="Should accept only if you implement my commment")]
        internal override IList<string> GetSql()
        {
            List<string> sql = new List<string>();

            if (Difference.CommentDifferent)
            {
                sql.Add(string.Format("COMMENT ON TABLE {0} IS '{1}';", 
                    ScriptInfo.GetMappedFQN(Difference.ObjectInSource),
                    QuoteComment(Difference.ObjectInSource.Comment)));
            }

            // A column qualifies if its comment differs, or if it compares Equal overall yet has a
            // non-empty source comment, so such comments are rewritten even when unchanged.
            sql.AddRange(
                Difference.Columns
                    .Where(column => column.CommentDifferent || (column.ComparisonStatus == ComparisonStatus.Equal && !string.IsNullOrEmpty(column.ObjectInSource.Comment)))
                    .Select(column => 
                        string.Format("COMMENT ON COLUMN {0} IS '{1}';", 
                        ScriptInfo.GetMappedFQN(column.ObjectInSource), 
                        QuoteComment(column.ObjectInSource.Comment))));

            return sql;
        }

        private static string QuoteComment(string comment)
        {
            // Doubles single quotes so the text stays inside the literal, e.g. it's becomes it''s.
            // A null comment stays null, which string.Format renders as empty, giving IS ''.
            return comment == null ? null : comment.Replace("'", "''");
        }
    }
}
