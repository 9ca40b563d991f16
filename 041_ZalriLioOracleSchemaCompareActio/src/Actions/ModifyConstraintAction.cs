using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils;
using StringUtils = ZalriLio.Oracle.Utils.StringUtils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    /// <summary>
    /// Action to modify a table constraint.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class ModifyConstraintAction : SingleDifferenceAction<IConstraintDifference>
    {
        internal ModifyConstraintAction(IConstraintDifference difference, SyncScriptInformation scriptinfo)
            : base(difference, scriptinfo) {}

        /// <summary>
        /// Gets the ConstraintDifference on which this acts.
        /// </summary>
        /// <value>The ConstraintDifference.</value>
        public IConstraintDifference ConstraintDifference
        {
            get { return Difference; }
        }

        /// <summary>
        /// Gets the kind of action this is.
        /// </summary>
        public override ActionType ActionType
        {
            get { return ActionType.ModifyConstraint; }
        }

        /// <summary>
        /// Gets the top level difference this action is associated with.
        /// </summary>
        /// <value>The top level difference.</value>
        public override ISchemaObjectDifference TopLevelDifference
        {
            get { return Difference.GetParent(); }
        }

        /// <summary>
        /// Gets an identifier representing a specific action.  If another action with the exact same identifier is encountered, it too shall be ignored.
        /// </summary>
        /// <value>The action identifier.</value>
        internal override string ActionIdentifier
        {
            // Built from the parent's name plus both constraint names, so a second action for the
            // same pair on the same table is recognised and skipped.
            get { return string.Format("{0} {1} {2}", Difference.ObjectInSource.Parent.FullyQualifiedName, Difference.ObjectInSource.FullyQualifiedName, Difference.ObjectInTarget.FullyQualifiedName); }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0", Justification = "Should accept only if you implement my commment")]
        internal override IList<string> GetSql()
        {
            var retVal = new List<string>(2);
            // All state changes for one constraint go into a single MODIFY CONSTRAINT statement;
            // the rename, if any, follows as a separate statement.
            if (Difference.EnabledDifferent || Difference.RelyDifferent || Difference.ValidatedDifferent ||
                Difference.DeferredDifferent)
            {
                var sw = new StringWriter();
                sw.AppendFormat("ALTER TABLE {0} MODIFY CONSTRAINT {1}",
                    ScriptInfo.GetMappedFQN(Difference.ObjectInTarget.Parent),
                    StringUtils.QualifyName(Difference.ObjectInTarget.Name));
                if (Difference.RelyDifferent)
                {
                    sw.Append(Difference.ObjectInSource.Rely ? " RELY" : " NORELY");
                }

                if (Difference.EnabledDifferent)
                {
                    sw.Append(Difference.ObjectInSource.Enabled ? " ENABLE" : " DISABLE");
                }

                // Validation is also restated whenever the source's enabled and validated flags
                // disagree, e.g. ENABLE NOVALIDATE or DISABLE VALIDATE, so the pair is written out
                // explicitly even if only the enabled flag changed.
                if (Difference.ValidatedDifferent ||
                    Difference.ObjectInSource.Enabled != Difference.ObjectInSource.Validated)
                {
                    sw.Append(Difference.ObjectInSource.Validated ? " VALIDATE" : " NOVALIDATE");
                }

                if (Difference.DeferredDifferent)
                {
                    sw.Append(Difference.ObjectInSource.Deferred
                                  ? " INITIALLY DEFERRED"
                                  : " INITIALLY IMMEDIATE");
                }

                retVal.Add(sw.ToString());
            }

            if (Difference.NameDifferent)
            {
                ScriptConfig.Issue issue;

                bool issueIsAlreadyInTarget = false;
                // A ConstraintNameAlreadyInTarget issue resolved as Skip suppresses the rename;
                // with no such issue, or any other resolution, the rename is scripted.
                if (ScriptInfo.Issues.TryGetValue(Difference, ScriptConfig.IssueType.ConstraintNameAlreadyInTarget, out issue))
                {
                    issueIsAlreadyInTarget = issue.ResolutionType == ResolutionType.Skip;
                }

                if (!issueIsAlreadyInTarget)
                {
                    // The rename runs after the state change, so the MODIFY statement above must
                    // still refer to the target's current name.
                    retVal.Add(string.Format("ALTER TABLE {0} RENAME CONSTRAINT {1} TO {2}",
                        Difference.ObjectInTarget.Parent.FullyQualifiedName,
                        StringUtils.QualifyName(Difference.ObjectInTarget.Name),
                        StringUtils.QualifyName(Difference.ObjectInSource.Name)));
                }
            }

            return retVal.ToArray();
        }
    }
}
