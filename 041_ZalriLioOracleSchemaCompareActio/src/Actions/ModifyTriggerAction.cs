/*
 * Produces the SQL for one trigger difference. The only change it scripts is the trigger's enabled
 * state. GetSql checks whether the enabled flag differs between source and target. If it does,
 * GetSql emits one ALTER TRIGGER statement that puts the target trigger, under its mapped name,
 * into the source's state; otherwise it returns no statements.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    /// <summary>
    /// An <see cref="Action" /> that fixes the difference between two triggers.
    /// </summary>
    public sealed class ModifyTriggerAction : SingleDifferenceAction<TriggerDifference>
    {
        #region Construction

        public override ActionType ActionType
        {
            get { return ActionType.ModifyTrigger; }
        }

        public override ISchemaObjectDifference TopLevelDifference
        {
            // The trigger difference is itself the top-level difference; no parent object
            // difference is reported.
            get { return Difference; }
        }

        internal ModifyTriggerAction(TriggerDifference difference, SyncScriptInformation scriptinfo)
            : base(difference, scriptinfo)
        {
        }

        #endregion

        #region Protected

        internal override string ActionIdentifier
        {
            // Joins the source and target fully qualified names with one space, so both sides
            // identify the action.
            get { return string.Format("{0} {1}", Difference.ObjectInSource.FullyQualifiedName, Difference.ObjectInTarget.FullyQualifiedName); }
        }

        #endregion

        #region Internal

        internal override IList<string> GetSql()
        {
            var sqlBatches = new List<string>(1);
            
            // Only the enabled flag is compared here; any other trigger difference yields no
            // statement, and the caller gets an empty array.
            if (Difference.EnabledDifferent)
            {
                var stringWriter = new StringWriter();

                // The target is addressed through ScriptInfo.GetMappedFQN rather than its raw
                // FullyQualifiedName.
                stringWriter.AppendFormat("ALTER TRIGGER {0}", ScriptInfo.GetMappedFQN(Difference.ObjectInTarget));
                // The source state wins: an enabled source trigger gives "ALTER TRIGGER <mapped
                // name> ENABLE", and a disabled one gives "... DISABLE".
                stringWriter.Append(Difference.ObjectInSource.Enabled ? " ENABLE" : " DISABLE");

                sqlBatches.Add(stringWriter.ToString());
            }
            
            // The result holds zero or one statement.
            return sqlBatches.ToArray();
        }

        #endregion
    }
}
