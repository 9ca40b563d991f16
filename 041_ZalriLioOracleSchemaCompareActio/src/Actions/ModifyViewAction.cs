/*
 * Builds the SQL batches that bring a view in line with its source definition, using only the
 * source object. The view body always comes first. A constraints batch follows only when the
 * scripter returns a non-empty string, and then each comment statement is added in the order
 * GetComments yields them.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    /// <summary>
    /// An <see cref="Action" /> that fixes the difference between two views.
    /// </summary>
    internal sealed class ModifyViewAction : ModifyAction<IView, ViewDifference>
    {
        #region Construction

        internal ModifyViewAction(ViewDifference difference, SyncScriptInformation scriptinfo)
            : base(difference, scriptinfo)
        {
        }

        #endregion

        #region Protected

        public override ActionType ActionType
        {
            get { return Actions.ActionType.ModifyView; }
        }

        #endregion

        #region Internal

        internal override IList<string> GetSql()
        {
            // The full view definition is taken from the source side; the target's definition is
            // not consulted.
            var viewBody = ViewScripter.GetViewBody(Difference.ObjectInSource, ScriptInfo);
            var viewConstraints = ViewScripter.GetViewConstraints(Difference.ObjectInSource, ScriptInfo);

            // The body is always the first batch, so the result never contains fewer than one
            // entry.
            IList<string> sqlBatches = new List<string> { viewBody };

            // An empty constraints string is skipped. For example, a view with no constraints and
            // two comments gives three batches: body, comment, comment.
            if (viewConstraints.Length > 0)
                sqlBatches.Add(viewConstraints);

            foreach (var viewComment in ViewScripter.GetComments(Difference.ObjectInSource, ScriptInfo))
                sqlBatches.Add(viewComment);

            // Returned as a plain list rather than a read-only wrapper.
            return sqlBatches;
        }

        #endregion
    }
}
